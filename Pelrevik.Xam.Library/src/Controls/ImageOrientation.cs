/*
 * Image placement choices for ImageButton; ImageOnly is the only value.
 */
namespace Pelrevik.Xam.Library.Controls
{
    public enum ImageOrientation
    {
        ImageOnly
    }
}
