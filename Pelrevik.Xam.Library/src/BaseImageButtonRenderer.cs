/*
 * Base for Android button renderers that show an image: it picks an Xamarin.Forms image source
 * handler by the source's concrete type and turns a requested size of zero or less into a default
 * of 50.
 */
using Xamarin.Forms.Platform.Android;

namespace Pelrevik.Xam.Library
{
    public abstract class BaseImageButtonRenderer : ButtonRenderer
    {
        protected static IImageSourceHandler GetHandler(Xamarin.Forms.ImageSource source)
        {
            // Stays null for any other source type, including a null source, so callers must check
            // the result before loading.
            IImageSourceHandler returnValue = null;
            if (source is Xamarin.Forms.UriImageSource) {
                returnValue = new ImageLoaderSourceHandler();
            } else if (source is Xamarin.Forms.FileImageSource) {
                returnValue = new FileImageSourceHandler();
            } else if (source is Xamarin.Forms.StreamImageSource) {
                returnValue = new StreamImagesourceHandler();
            }

            return returnValue;
        }

        protected int GetWidth(int requestedWidth)
        {
            return requestedWidth > 0 ? requestedWidth : 50;
        }

        protected int GetHeight(int requestedHeight)
        {
            return requestedHeight > 0 ? requestedHeight : 50;
        }
    }
}
