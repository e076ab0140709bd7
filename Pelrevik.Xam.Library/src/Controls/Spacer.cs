using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Controls
{
    /// <summary>
    /// Empty space of a fixed height in a layout.
    /// </summary>
    public class Spacer : BoxView
    {
        public Spacer(int height)
        {
            HeightRequest = height;
        }
    }
}
