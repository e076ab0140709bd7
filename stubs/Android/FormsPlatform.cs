// Stand-in for Xamarin.Forms.Platform.Android: Forms.Init, FormsAppCompatActivity, the renderer base
// classes and image-source handlers that the company library derives from or calls, on the text device.
// Renderers are registered but never draw: the device reads the Forms tree itself.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.StandIn;
using Xamarin.Forms.Internals;
using Context = global::Android.Content.Context;
using Bitmap = global::Android.Graphics.Bitmap;
using BitmapFactory = global::Android.Graphics.BitmapFactory;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void Init(Context activity, global::Android.OS.Bundle bundle)
        {
            // Only platform services, the phone idiom and an empty system resource dictionary are
            // set up here; Xamarin.Forms' own Init also registers the renderers and handlers it
            // finds and picks phone or tablet from the screen size.
            Device.PlatformServices = new AndroidPlatformServices(TextDevice.Current);
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }

    class AndroidPlatformServices : IPlatformServices
    {
        readonly TextDevice _device;

        public AndroidPlatformServices(TextDevice device)
        {
            _device = device;
        }

        public bool IsInvokeRequired => !_device.IsUiThread;
        public string RuntimePlatform => Device.Android;
        /// <summary>
        /// Always light in this stub; on Android, Xamarin.Forms follows the system's night mode
        /// setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _device.Post(action);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _device.Post(() =>
            {
                if (!callback())
                {
                    timer.Dispose();
                }
            }), null, interval, interval);
        }

        public Ticker CreateTicker() => new DeviceTicker(_device);
        public System.Reflection.Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        public string GetHash(string input) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(input)));
        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;
        /// <summary>
        /// Opening a link and quitting only write a log line here; on Android the first starts an
        /// activity for the address and the second finishes the activity.
        /// </summary>
        public void OpenUriAction(Uri uri) => _device.Log("I", "OpenUri", uri.ToString());
        public void QuitApplication() => _device.Log("I", "Application", "quit");
        /// <summary>
        /// Every view measures as an empty size here, where Android would measure its native view.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("The device has no network");
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("Isolated storage is not on the device");

        class DeviceTicker : Ticker
        {
            readonly TextDevice _device;
            Timer _timer;

            public DeviceTicker(TextDevice device)
            {
                _device = device;
            }

            protected override void EnableTimer() =>
                _timer = new Timer(_ => _device.Post(() => SendSignals()), null, 16, 16);

            protected override void DisableTimer() => _timer?.Dispose();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application)
        {
            TextDevice.Current.Application = application;
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            // The old element is dropped here, so there is no OldElement, unlike Xamarin.Forms,
            // which exposes both.
            NewElement = newElement;
        }

        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable
    {
    }

    public class VisualElementRenderer<TElement> : IVisualElementRenderer where TElement : VisualElement
    {
        public TElement Element { get; private set; }
        protected Context Context => global::Android.App.Application.Context;

        public void SetElement(TElement element)
        {
            var old = Element;
            Element = element;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }
    }

    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View
    {
    }

    public class ViewRenderer : ViewRenderer<View, object> { }
    public class ButtonRenderer : ViewRenderer<Button, object> { }
    public class LabelRenderer : ViewRenderer<Label, object> { }
    public class EntryRenderer : ViewRenderer<Entry, object> { }
    public class EditorRenderer : ViewRenderer<Editor, object> { }
    public class FrameRenderer : VisualElementRenderer<Frame> { }
    public class ProgressBarRenderer : ViewRenderer<ProgressBar, object> { }
    public class WebViewRenderer : ViewRenderer<WebView, object> { }
    public class TabbedRenderer : VisualElementRenderer<TabbedPage> { }
    public class NavigationRenderer : VisualElementRenderer<NavigationPage> { }

    public class CellRenderer : IRegisterable
    {
    }

    public class ViewCellRenderer : CellRenderer { }
    public class TextCellRenderer : CellRenderer { }

    public interface IImageSourceHandler : IRegisterable
    {
        Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default(CancellationToken));
    }

    public sealed class FileImageSourceHandler : IImageSourceHandler
    {
        public Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default(CancellationToken))
        {
            var file = ((FileImageSource)imagesource).File;
            // A missing file gives null here, where Xamarin.Forms would also look the name up
            // among the app's drawable resources; the cancellation token is ignored.
            if (!File.Exists(file))
            {
                return Task.FromResult<Bitmap>(null);
            }

            using (var stream = File.OpenRead(file))
                return Task.FromResult(BitmapFactory.DecodeStream(stream));
        }
    }

    public sealed class StreamImagesourceHandler : IImageSourceHandler
    {
        public async Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default(CancellationToken))
        {
            using (var stream = await ((IStreamImageSource)imagesource).GetStreamAsync(cancelationToken))
                return stream == null ? null : BitmapFactory.DecodeStream(stream);
        }
    }

    public sealed class ImageLoaderSourceHandler : IImageSourceHandler
    {
        public Task<Bitmap> LoadImageAsync(ImageSource imagesource, Context context, CancellationToken cancelationToken = default(CancellationToken))
        {
            // The device has no network: only file addresses load.
            var uri = ((UriImageSource)imagesource).Uri;
            return uri.IsFile
                ? new FileImageSourceHandler().LoadImageAsync(new FileImageSource { File = uri.LocalPath }, context, cancelationToken)
                : Task.FromResult<Bitmap>(null);
        }
    }
}
