using Xamarin.Forms.Platform.Android;

namespace Pelrevik.Xam.Library.Droid.Renderers
{
    public class ExtendedEditorRenderer : EditorRenderer
    {
        /// <summary>
        /// Set by InitializeHelper once the renderer is registered.
        /// </summary>
        static bool IsInitialized { get; set; }
    }
}
