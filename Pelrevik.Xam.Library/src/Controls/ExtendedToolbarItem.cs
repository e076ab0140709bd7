using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Controls
{
    /// <summary>
    /// Toolbar item that a renderer may recreate as a custom image button of the given size.
    /// </summary>
    public class ExtendedToolbarItem : ToolbarItem
    {
        public bool RecreateButtonAsCustom { get; set; }
        public int ImageHeight { get; set; }
        public int ImageWidth { get; set; }
    }
}
