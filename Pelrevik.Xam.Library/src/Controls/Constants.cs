/*
 * Holds enums shared by the controls; BorderType has only Rounded.
 */
namespace Pelrevik.Xam.Library.Controls
{
    public static class Constants
    {
        public enum BorderType
        {
            Rounded
        }
    }
}
