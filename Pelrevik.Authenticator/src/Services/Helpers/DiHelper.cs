/*
 * Shortcuts that look up platform services from the Xamarin.Forms DependencyService on every
 * access.
 */
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;

namespace Pelrevik.Authenticator.Services.Helpers
{
    public static class DiHelper
    {
        public static IDeviceSpecificService DeviceSpecificService => DependencyService.Get<IDeviceSpecificService>();

        public static IAppSpecificService AppSpecific => DependencyService.Get<IAppSpecificService>();
    }
}
