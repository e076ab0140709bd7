/*
 * Shows fixed app and device information on an about screen. The constructor fills every bindable
 * property once: fixed caption text, the device model and OS version from the device-specific
 * service, and the version name from the app-specific service. Both services come from the static
 * DiHelper accessors rather than being injected, so they must be registered before this view model
 * is built. Nothing changes the values afterwards, so the change notifications raised by
 * SetProperty matter only for the first binding.
 */
using Prism.Navigation;
using Pelrevik.Authenticator.Services.Helpers;
using Pelrevik.Authenticator.ViewModels.Abstracts;

namespace Pelrevik.Authenticator.ViewModels
{
    internal class AboutPageViewModel : BaseViewModelBase
    {
        private string _copyRightSiteUrl;
        private string _imageSource;
        private string _appInfo;
        private string _deviceModelTitle;
        private string _deviceModelValue;
        private string _deviceOsVersionLabel;
        private string _deviceOsVersionValue;
        private string _appOsVersionTitle;
        private string _appOsVersionValue;
        private string _developedBy;
        private string _copyrightText;

        public AboutPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            // deviceService is read twice below, for DeviceModel and DeviceVersion, so a missing
            // registration fails here, during construction.
            var deviceService = DiHelper.DeviceSpecificService;
            // The version name is read once at construction, so the page shows the value current
            // when the view model was created.
            var sAppInfo = DiHelper.AppSpecific.AppVersionName();

            CopyRightSiteUrl = "www.vendor.example";
            ImageSource = "logo_title.png";
            AppInfo = "The Elrelix Support and Notifications\nApplication is designed to help Elrelix members.";
            DeviceModelTitle = "Device model:";
            // Each Value property holds data read from the device, while its matching Title or
            // Label property holds the fixed caption shown beside it.
            DeviceModelValue = deviceService.DeviceModel;
            DeviceOsVersionLabel = "Device OS version:";
            DeviceOsVersionValue = deviceService.DeviceVersion;
            AppOsVersionTitle = "Version:";
            AppOsVersionValue = sAppInfo;
            DevelopedBy = "Developed by: Pelrevik Internet Limited";
            CopyrightText = "© Pelrevik Internet Limited 2017";
        }

        #region "Bindable Properties"

        public string CopyRightSiteUrl
        {
            get => _copyRightSiteUrl;
            // Every setter goes through SetProperty, which raises PropertyChanged only when the
            // new value differs from the stored one.
            set => SetProperty(ref _copyRightSiteUrl, value);
        }
        public string ImageSource
        {
            get => _imageSource;
            set => SetProperty(ref _imageSource, value);
        }
        public string AppInfo
        {
            get => _appInfo;
            set => SetProperty(ref _appInfo, value);
        }
        public string DeviceModelTitle
        {
            get => _deviceModelTitle;
            set => SetProperty(ref _deviceModelTitle, value);
        }
        public string DeviceModelValue
        {
            get => _deviceModelValue;
            set => SetProperty(ref _deviceModelValue, value);
        }
        public string DeviceOsVersionLabel
        {
            get => _deviceOsVersionLabel;
            set => SetProperty(ref _deviceOsVersionLabel, value);
        }
        public string DeviceOsVersionValue
        {
            get => _deviceOsVersionValue;
            set => SetProperty(ref _deviceOsVersionValue, value);
        }
        public string AppOsVersionTitle
        {
            get => _appOsVersionTitle;
            set => SetProperty(ref _appOsVersionTitle, value);
        }
        public string AppOsVersionValue
        {
            get => _appOsVersionValue;
            set => SetProperty(ref _appOsVersionValue, value);
        }
        public string DevelopedBy
        {
            get => _developedBy;
            set => SetProperty(ref _developedBy, value);
        }
        public string CopyrightText
        {
            get => _copyrightText;
            set => SetProperty(ref _copyrightText, value);
        }

        #endregion
    }
}
