/*
 * Lets tests act as the phone: each test gets a text device on a fresh temporary folder or a
 * reused one, and launching first clears the statics that a real process end would clear, so a
 * relaunch on the same folder starts with reset statics. Launch, Unlocked and AddByHand build on
 * one another, each running the step before it. Qr writes a QR image file for flows that scan a
 * code.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.StandIn;
using AutoMapper;
using Pelrevik.Authenticator;
using Pelrevik.Authenticator.BL;
using Pelrevik.Authenticator.Droid;
using Pelrevik.Authenticator.Helpers;
using SkiaSharp;
using Xunit;
using ZXing;
using ZXing.Rendering;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pelrevik.Tests
{
    /// <summary>
    /// Does what the phone does: starts the text device, as a new phone or on a phone's folder,
    /// and launches the app's MainLauncher activity in what stands for a new process.
    /// </summary>
    static class Phone
    {
        public static TextDevice StartDevice(string folder = null) =>
            TextDevice.Start(folder ?? NewFolder());

        /// <summary>
        /// Each call gives a new path under the temp directory, because format "N" writes the GUID
        /// as 32 hex digits with no hyphens; this method neither creates nor removes the folder.
        /// </summary>
        public static string NewFolder() => Path.Combine(Path.GetTempPath(), "pelrevik-tests", Guid.NewGuid().ToString("N"));

        public static TextDevice Launch(string folder = null)
        {
            // Statics are reset before the device starts, so the launched app does not see the
            // previous app's manager, mapper setup or lock.
            NewProcess();
            var device = StartDevice(folder);
            device.Launch(typeof(MainActivity).Assembly);
            return device;
        }

        /// <summary>
        /// The statics of the last app go, as they do when its process ends.
        /// </summary>
        public static void NewProcess()
        {
            // The old app's handler is removed by building a delegate to the same instance and
            // method name, since delegates with an equal target and method match for removal;
            // otherwise the old app would go on receiving unobserved task exceptions.
            if (Xamarin.Forms.Application.Current is App last)
            {
                TaskScheduler.UnobservedTaskException -= (EventHandler<UnobservedTaskExceptionEventArgs>)Delegate.CreateDelegate(
                    typeof(EventHandler<UnobservedTaskExceptionEventArgs>), last, "TaskSchedulerOnUnobservedTaskException");
            }

            // Clears AutoMapper's static configuration so the next launch can configure it again.
            Mapper.Reset();
            // Sets the private static singleton field to null, as it would be in a fresh process.
            typeof(TOTPManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // A new semaphore with its one slot free, so a lock the last app still held cannot
            // block the next one.
            typeof(DisposableAsyncLock).GetField("_semaphore", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new SemaphoreSlim(1, 1));
        }

        public static TextDevice Unlocked(string folder = null)
        {
            var device = Launch(folder);
            device.Finger();
            return device;
        }

        public static string AddByHand(this TextDevice device, string site, string account, string key)
        {
            device.Tap("New Authenticator");
            device.Choose("Manual entry");
            device.Type("site name", site);
            device.Type("username", account);
            device.Type("abcd efgh ijkl mnop", key);
            // The same label is tapped before and after typing; the result of the second tap is
            // returned.
            return device.Tap("New Authenticator");
        }

        /// <summary>
        /// A PNG file of a QR code holding the text.
        /// </summary>
        public static string Qr(string text)
        {
            var writer = new BarcodeWriterPixelData { Format = BarcodeFormat.QR_CODE, Options = { Width = 200, Height = 200 } };
            var pixels = writer.Write(text);
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
            using (var bitmap = new SKBitmap(new SKImageInfo(pixels.Width, pixels.Height, SKColorType.Bgra8888)))
            {
                // Copies the writer's bytes straight into bitmap memory, so they must already be
                // in Bgra8888 layout at 4 bytes per pixel; a 200 by 200 result is 160,000 bytes.
                System.Runtime.InteropServices.Marshal.Copy(pixels.Pixels, 0, bitmap.GetPixels(), pixels.Pixels.Length);
                using (var png = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100))
                    File.WriteAllBytes(file, png.ToArray());
            }

            // The file stays in the temp directory for the caller to use.
            return file;
        }
    }
}
