using Android.Graphics;
using Pelrevik.Xam.Library.Controls;
using Xamarin.Forms.Platform.Android;
using Button = Xamarin.Forms.Button;

namespace Pelrevik.Xam.Library.Droid.Renderers
{
    public class ImageButtonRenderer : BaseImageButtonRenderer
    {
        /// <summary>
        /// Set by InitializeHelper once the renderer is registered.
        /// </summary>
        static bool IsInitialized { get; set; }

        /// <summary>
        /// The element's image at the requested size, or 50 by 50 where none is requested.
        /// </summary>
        protected Bitmap Image { get; private set; }

        protected override async void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);

            var element = e.NewElement as ImageButton;
            var handler = element == null ? null : GetHandler(element.Source);
            if (handler == null)
            {
                return;
            }

            var bitmap = await handler.LoadImageAsync(element.Source, Context);
            if (bitmap != null)
            {
                Image = Bitmap.CreateScaledBitmap(bitmap, GetWidth(element.ImageWidthRequest), GetHeight(element.ImageHeightRequest), true);
            }
        }
    }
}
