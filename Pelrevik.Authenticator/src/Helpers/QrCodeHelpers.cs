/*
 * Reads QR codes from gallery pictures and turns otpauth addresses into unsaved TOTPItem objects.
 * LoadQrFromGallery gets a picture from the platform service, decodes it to pixels with SkiaSharp
 * and hands them to ZXing; AsTOTPItem parses the resulting text.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Pelrevik.Authenticator.BL.ValueObjects;
using Pelrevik.Authenticator.Services.Helpers;
using SkiaSharp;
using Xamarin.Forms;
using ZXing;

namespace Pelrevik.Authenticator.Helpers
{
    /// <summary>
    /// Either Result holds the decoded text, or ErrorMessage says why there is none.
    /// </summary>
    public class QrCodeResult
    {
        public string Result { get; set; }
        public string ErrorMessage { get; set; }
    }

    public static class QrCodeHelpers
    {
        public static Task BeginInvokeOnMainThreadAsync(Func<Task> action) => Device.InvokeOnMainThreadAsync(action);

        /// <summary>
        /// The text of the QR code in a picture the user picks in the gallery.
        /// </summary>
        public static async Task<QrCodeResult> LoadQrFromGallery()
        {
            // The picked stream is disposed when decoding ends; a null stream from a cancelled
            // pick is allowed by using.
            using (var picture = await DiHelper.AppSpecific.PickImageAsync())
            {
                if (picture == null)
                {
                    return new QrCodeResult { ErrorMessage = "No picture was picked." };
                }

                var text = Decode(picture);
                return text == null ? new QrCodeResult { ErrorMessage = "No QR code was found in the picture." } : new QrCodeResult { Result = text };
            }
        }

        static string Decode(Stream picture)
        {
            // A picture that cannot be decoded gives null. The copy to BGRA8888 makes the pixel
            // bytes match the BGRA32 layout that ZXing is told to read.
            using (var decoded = SKBitmap.Decode(picture))
            using (var bitmap = decoded?.Copy(SKColorType.Bgra8888))
            {
                return bitmap == null ? null : new BarcodeReaderGeneric().Decode(new RGBLuminanceSource(bitmap.Bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.BGRA32))?.Text;
            }
        }

        /// <summary>
        /// An item from an otpauth://totp/Issuer:account?secret=..&amp;issuer=.. address: the site
        /// is the issuer, else the label's prefix; anything else, or no secret, gives null.
        /// </summary>
        public static TOTPItem AsTOTPItem(string text)
        {
            if (!Uri.TryCreate(text, UriKind.Absolute, out var uri) || uri.Scheme != "otpauth" || uri.Host != "totp")
            {
                return null;
            }

            // Parameter names are unescaped and lower-cased, and values are unescaped. A name
            // without '=' gets an empty value, and a repeated name makes ToDictionary throw.
            var query = uri.Query.TrimStart('?').Split('&').Select(p => p.Split(new[] { '=' }, 2))
                           .ToDictionary(p => Uri.UnescapeDataString(p[0]).ToLowerInvariant(), p => p.Length > 1 ? Uri.UnescapeDataString(p[1]) : "");
            if (!query.TryGetValue("secret", out var secret) || string.IsNullOrWhiteSpace(secret))
            {
                return null;
            }

            var label = Uri.UnescapeDataString(uri.AbsolutePath.TrimStart('/'));
            var colon = label.IndexOf(':');
            query.TryGetValue("issuer", out var issuer);
            return new TOTPItem
            {
                Title = string.IsNullOrWhiteSpace(issuer) && colon > 0 ? label.Substring(0, colon) : issuer,
                Details = label.Substring(colon + 1).Trim(),
                Secret = secret
            };
        }
    }
}
