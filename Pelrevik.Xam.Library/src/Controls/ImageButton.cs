/*
 * A Button that carries an image source, an orientation and a requested image size as bindable
 * properties, so XAML, styles and bindings can set them. The Android ImageButtonRenderer reads
 * Source and both size requests when the element is attached.
 */
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Controls
{
    /// <summary>
    /// Button that shows an image, drawn by ImageButtonRenderer.
    /// </summary>
    public class ImageButton : Button
    {
        /// <summary>
        /// There is no default value, so Source stays null until it is set.
        /// </summary>
        public static readonly BindableProperty SourceProperty =
            BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(ImageButton));

        /// <summary>
        /// Defaults to ImageOnly, the only ImageOrientation value.
        /// </summary>
        public static readonly BindableProperty OrientationProperty =
            BindableProperty.Create(nameof(Orientation), typeof(ImageOrientation), typeof(ImageButton), ImageOrientation.ImageOnly);

        /// <summary>
        /// Both size requests default to 0. The Android renderer passes them through GetWidth and
        /// GetHeight before it scales the loaded bitmap.
        /// </summary>
        public static readonly BindableProperty ImageWidthRequestProperty =
            BindableProperty.Create(nameof(ImageWidthRequest), typeof(int), typeof(ImageButton), 0);

        public static readonly BindableProperty ImageHeightRequestProperty =
            BindableProperty.Create(nameof(ImageHeightRequest), typeof(int), typeof(ImageButton), 0);

        /// <summary>
        /// The converter lets XAML give Source as a string, such as a file name or a web address,
        /// which it turns into an ImageSource.
        /// </summary>
        [TypeConverter(typeof(ImageSourceConverter))]
        public ImageSource Source
        {
            get => (ImageSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public ImageOrientation Orientation
        {
            get => (ImageOrientation)GetValue(OrientationProperty);
            set => SetValue(OrientationProperty, value);
        }

        public int ImageWidthRequest
        {
            get => (int)GetValue(ImageWidthRequestProperty);
            set => SetValue(ImageWidthRequestProperty, value);
        }

        public int ImageHeightRequest
        {
            get => (int)GetValue(ImageHeightRequestProperty);
            set => SetValue(ImageHeightRequestProperty, value);
        }
    }
}
