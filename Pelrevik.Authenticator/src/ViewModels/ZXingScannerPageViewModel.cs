/*
 * Handles scan results for the scanner page, where Result is bound two-way and NavigateCommand
 * serves as the scan-result command. The first result is parsed into a TOTPItem and saved. The
 * page then goes back and reports success or failure on the main thread. _hasData is set before
 * any other work and never cleared here, so any later result on the same view model instance is
 * ignored.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Pelrevik.Authenticator.BL;
using Pelrevik.Authenticator.BL.ValueObjects;
using Pelrevik.Authenticator.Helpers;
using Pelrevik.Authenticator.ViewModels.Abstracts;
using ZXing;

namespace Pelrevik.Authenticator.ViewModels
{
	internal class ZXingScannerPageViewModel : BaseViewModelBase
	{
	    private bool _hasData;
	    private Result _result;
	    private bool _isAnalyzing;
	    private bool _isScanning;

		public ZXingScannerPageViewModel(INavigationService navigationService) : base(navigationService)
        {
		    NavigateCommand = new DelegateCommand(async () =>
		    {
		        if (_hasData)
		        {
		            return;
		        }
		        _hasData = true;

                IsScanning = false;

		        var saveData = false;

                // Text that AsTOTPItem cannot turn into an item yields null, which leaves saveData
                // false and leads to the error alert.
                var totpItem = QrCodeHelpers.AsTOTPItem(_result.Text);
		        if (totpItem != null)
		        {
		            saveData = TOTPManager.Instance.SaveItem(totpItem);
		        }

                await QrCodeHelpers.BeginInvokeOnMainThreadAsync(async () =>
		        {
		            // The page goes back before the alert, so the message appears over the page
		            // the user returns to.
		            await NavigationService.GoBackAsync();

		            if (saveData)
		            {
                        await DisplayAlertAsync("Success", "Authenticator Item was scanned successfully.");
                    }
		            else
		            {
                        await DisplayAlertAsync("Error occurred", "Unable to read QR code.");
                    }
		        });
            });
		}

        public DelegateCommand NavigateCommand { get; private set; }

        public Result Result
	    {
	        get => _result;
	        set => SetProperty(ref _result, value);
	    }

	    public bool IsAnalyzing
	    {
	        get => _isAnalyzing;
	        set => SetProperty(ref _isAnalyzing, value);
	    }

	    public bool IsScanning
	    {
	        get => _isScanning;
	        set => SetProperty(ref _isScanning, value);
	    }
	}
}
