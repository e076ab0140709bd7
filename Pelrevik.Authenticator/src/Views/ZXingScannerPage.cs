using Xamarin.Forms;
using ZXing.Net.Mobile.Forms;
using Pelrevik.Authenticator.Views.Abstracts;
using Xamarin.Forms.Xaml;

namespace Pelrevik.Authenticator.Views
{
	/// <summary>
	/// Camera page that scans a QR code and hands the result to its view model through bindings,
	/// with NavigateCommand run on each scan result.
	/// </summary>
	public class ZXingScannerPage : BasePageBase
	{
	    ZXingScannerView zxing;

        public ZXingScannerPage()
		{
		    zxing = new ZXingScannerView
		    {
		        AutomationId = "zxingScannerView"
		    };

            /**
             *  Use the default overlay which will show a text and a flashlight button (optional)
             * */
		    var defaultOverlay = new ZXingDefaultOverlay
		    {
		        ShowFlashButton = true,
		        TopText = "Hold your phone up to the barcode",
				BottomText = "Scanning will happen automatically"
		    };

            // The scanner view is added before the overlay, so the overlay is drawn on top of the
            // camera view in the grid.
            Content = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    zxing,
                    defaultOverlay
                }
            };

		    zxing.SetBinding(ZXingScannerView.IsScanningProperty, "IsScanning");
		    zxing.SetBinding(ZXingScannerView.IsAnalyzingProperty, "IsAnalyzing");
		    // Two-way so the scanned Result reaches the view model before NavigateCommand reads
		    // it.
		    zxing.SetBinding(ZXingScannerView.ResultProperty, "Result", BindingMode.TwoWay);
		    zxing.SetBinding(ZXingScannerView.ScanResultCommandProperty, "NavigateCommand");
		}

        protected override void OnAppearing()
	    {
	        base.OnAppearing();

	        // Scanning runs only while the page is visible, so the camera is released when another
	        // page covers it.
	        zxing.IsScanning = true;
        }

	    protected override void OnDisappearing()
	    {
	        // Stops the camera before the base handler runs.
	        zxing.IsScanning = false;

            base.OnDisappearing();
	    }
    }
}
