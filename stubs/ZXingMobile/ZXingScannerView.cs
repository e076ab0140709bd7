// Stand-in for ZXing.Net.Mobile.Forms: the scanner view takes the device camera while it scans and
// decodes each picture with the real ZXing.Net; the default overlay shows its two texts.
using System.Windows.Input;
using Android.StandIn;
using SkiaSharp;
using Xamarin.Forms;

namespace ZXing.Net.Mobile.Forms
{
    public class ZXingScannerView : View
    {
        public static readonly BindableProperty IsScanningProperty =
            BindableProperty.Create(nameof(IsScanning), typeof(bool), typeof(ZXingScannerView), false, BindingMode.TwoWay, propertyChanged: OnIsScanningChanged);

        public static readonly BindableProperty IsAnalyzingProperty =
            BindableProperty.Create(nameof(IsAnalyzing), typeof(bool), typeof(ZXingScannerView), true, BindingMode.TwoWay);

        public static readonly BindableProperty ResultProperty =
            BindableProperty.Create(nameof(Result), typeof(Result), typeof(ZXingScannerView), null, BindingMode.TwoWay);

        public static readonly BindableProperty ScanResultCommandProperty =
            BindableProperty.Create(nameof(ScanResultCommand), typeof(ICommand), typeof(ZXingScannerView));

        public bool IsScanning
        {
            get => (bool)GetValue(IsScanningProperty);
            set => SetValue(IsScanningProperty, value);
        }

        public bool IsAnalyzing
        {
            get => (bool)GetValue(IsAnalyzingProperty);
            set => SetValue(IsAnalyzingProperty, value);
        }

        public Result Result
        {
            get => (Result)GetValue(ResultProperty);
            set => SetValue(ResultProperty, value);
        }

        public ICommand ScanResultCommand
        {
            get => (ICommand)GetValue(ScanResultCommandProperty);
            set => SetValue(ScanResultCommandProperty, value);
        }

        static void OnIsScanningChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (ZXingScannerView)bindable;
            if ((bool)newValue)
            {
                TextDevice.Current.CameraFrame += view.OnFrame;
                view.IsAnalyzing = true;
            }
            else
            {
                TextDevice.Current.CameraFrame -= view.OnFrame;
            }
        }

        void OnFrame(byte[] picture)
        {
            var result = IsAnalyzing ? Decode(picture) : null;
            if (result != null)
            {
                Result = result;
                ScanResultCommand?.Execute(result);
            }
        }

        static Result Decode(byte[] picture)
        {
            using (var decoded = SKBitmap.Decode(picture))
            using (var bitmap = decoded?.Copy(SKColorType.Bgra8888))
            {
                // Decoding uses a reader with default settings, because this stub has no Options
                // property like the real view's scanning options, so barcode formats and
                // try-harder hints cannot be set.
                return bitmap == null ? null : new BarcodeReaderGeneric().Decode(new RGBLuminanceSource(bitmap.Bytes, bitmap.Width, bitmap.Height, RGBLuminanceSource.BitmapFormat.BGRA32));
            }
        }
    }

    public class ZXingDefaultOverlay : Grid
    {
        readonly Label _top = new Label();
        readonly Label _bottom = new Label();

        public ZXingDefaultOverlay()
        {
            Children.Add(_top);
            // Both labels go into the same single grid cell and no flash button is created,
            // whereas the real overlay puts the texts in top and bottom rows around a flash
            // button.
            Children.Add(_bottom);
        }

        /// <summary>
        /// A plain stored value that nothing reads here; in the real overlay it is bindable and
        /// shows or hides the flash button.
        /// </summary>
        public bool ShowFlashButton { get; set; }

        public string TopText
        {
            get => _top.Text;
            set => _top.Text = value;
        }

        public string BottomText
        {
            get => _bottom.Text;
            set => _bottom.Text = value;
        }
    }
}
