/*
 * Turns embedded SVG assets into PNG files in the temp folder for use as Xamarin.Forms image
 * sources. One file is cached for each asset and pixel size, so later calls only check that the
 * file exists.
 */
using System;
using System.IO;
using SkiaSharp;
using Svg.Skia;
using Xamarin.Forms;

namespace Pelrevik.Authenticator.Assets
{
    public static class AssetsConstants
    {
        /// <summary>
        /// Renders the svg embedded under Assets at the given size into a PNG file, once for each
        /// size, and returns that file as the image source.
        /// </summary>
        public static FileImageSource SvgAsFileImageSource(string name, int width, int height)
        {
            // Example: name "lock.svg" at 48x48 maps to <temp>/pelrevik-assets/48x48/lock.png.
            var file = Path.Combine(Path.GetTempPath(), "pelrevik-assets", $"{width}x{height}", Path.ChangeExtension(name, ".png"));
            if (!File.Exists(file))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                // The rendering goes to a uniquely named side file first and is then moved into
                // place, so the cached path never holds a half-written PNG.
                var rendering = file + Guid.NewGuid().ToString("N");
                using (var svgStream = App.AssetAssembly.GetManifestResourceStream(typeof(AssetsConstants).Namespace + "." + name))
                using (var svg = new SKSvg())
                using (var bitmap = new SKBitmap(width, height))
                using (var canvas = new SKCanvas(bitmap))
                {
                    var picture = svg.Load(svgStream);
                    canvas.Clear(SKColors.Transparent);
                    if (picture.CullRect.Width > 0 && picture.CullRect.Height > 0)
                    {
                        // Stretches the picture's bounds to the bitmap on each axis: a 24x24
                        // picture drawn into 48x48 is scaled by 2 and 2. Empty bounds are left
                        // unscaled, which avoids dividing by zero.
                        canvas.Scale(width / picture.CullRect.Width, height / picture.CullRect.Height);
                    }

                    canvas.DrawPicture(picture);
                    using (var png = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100))
                    using (var output = File.Create(rendering))
                        png.SaveTo(output);
                }

                File.Move(rendering, file, true);
            }

            return new FileImageSource { File = file };
        }
    }
}
