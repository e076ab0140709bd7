/*
 * A base page that forwards lifecycle events to a view model implementing
 * IBaseViewModelPageEvents. OnFirstAppearing fires once per page instance, just before the first
 * OnAppearing. The page title is bound to the binding context's PageTitle.
 */
using System;
using Prism.Navigation;
using Pelrevik.Authenticator.Services.Helpers;
using Pelrevik.Authenticator.ViewModels.Abstracts;
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;

namespace Pelrevik.Authenticator.Views.Abstracts
{
    public abstract class BasePageBase : BasePagePrism
    {
        private bool _hasFirstAppeared;
        private readonly Lazy<IDeviceSpecificService> _lazyDeviceSpecificService = new Lazy<IDeviceSpecificService>(() => DiHelper.DeviceSpecificService);

        protected BasePageBase()
		{
			Padding = new Thickness(0, 0, 0, 0);

            this.SetBinding(TitleProperty, "PageTitle");
        }

        protected override void OnAppearing()
	    {
	        if (BindingContext is IBaseViewModelPageEvents events)
	        {
	            if (!_hasFirstAppeared)
	            {
	                _hasFirstAppeared = true;
	                events.OnFirstAppearing();
	            }

                events.OnAppearing();
            }
        }

	    protected override void OnDisappearing()
	    {
	        (BindingContext as IBaseViewModelPageEvents)?.OnDisappearing();
        }

        protected bool IsIos => Device.RuntimePlatform == Device.iOS;

        /// <summary>
        /// Because &amp;&amp; short-circuits, the device service is resolved only on iOS. Version
        /// 7.1 gives Major 7 and returns true, while 8.0 returns false.
        /// </summary>
        protected bool IsIos7 => IsIos && _lazyDeviceSpecificService.Value.DeviceVersionNumber.Major < 8;
    }
}
