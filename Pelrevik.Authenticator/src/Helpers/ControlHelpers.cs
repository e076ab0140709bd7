/*
 * Builds Xamarin.Forms controls in the app's theme: labels styled through AppTheme.GetStyle, and
 * cached images whose placeholder is an embedded SVG rendered to a PNG file.
 */
using FFImageLoading.Forms;
using Pelrevik.Authenticator.Assets;
using Xamarin.Forms;

namespace Pelrevik.Authenticator.Helpers
{
    public static class ControlHelpers
    {
        public static Label GetLabel(string text, MainStyleType mainStyleType, Color textColor, TextAlignment horizontalTextAlignment,
                                     TextAlignment verticalTextAlignment, LineBreakMode lineBreakMode)
        {
            // Builds on the styled overload, then adds the text and the line-break mode.
            var label = GetLabel(mainStyleType, textColor, horizontalTextAlignment, verticalTextAlignment);
            label.Text = text;
            label.LineBreakMode = lineBreakMode;
            return label;
        }

        /// <summary>
        /// A label in the theme's style; the colour, when given, overrides the style's.
        /// </summary>
        public static Label GetLabel(MainStyleType mainStyleType = MainStyleType.Normal, Color? TextColor = null,
                                     TextAlignment horizontalTextAlignment = TextAlignment.Start, TextAlignment verticalTextAlignment = TextAlignment.Center)
        {
            var label = new Label
            {
                Style = AppTheme.GetStyle(mainStyleType),
                HorizontalTextAlignment = horizontalTextAlignment,
                VerticalTextAlignment = verticalTextAlignment
            };
            // Set after Style so the local colour wins over the style's; with no colour given, the
            // style decides.
            if (TextColor.HasValue)
            {
                label.TextColor = TextColor.Value;
            }

            return label;
        }

        /// <summary>
        /// A cached image whose loading placeholder is the embedded svg at the given size.
        /// </summary>
        public static CachedImage GetCachedImageFromSvg(string name, int width, int height)
        {
            // The placeholder is rendered at the same width and height the image requests; the
            // first call for a size writes the PNG file.
            return new CachedImage
            {
                LoadingPlaceholder = AssetsConstants.SvgAsFileImageSource(name, width, height),
                WidthRequest = width,
                HeightRequest = height
            };
        }
    }
}
