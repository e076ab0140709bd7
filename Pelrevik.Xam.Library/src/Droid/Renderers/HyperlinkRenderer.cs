using Xamarin.Forms.Platform.Android;

namespace Pelrevik.Xam.Library.Droid.Renderers
{
    public class HyperlinkRenderer : LabelRenderer
    {
        /// <summary>
        /// Set by InitializeHelper once the renderer is registered.
        /// </summary>
        static bool IsInitialized { get; set; }
    }
}
