/*
 * Initialize registers this class with DependencyService as the ISettingsService; the interface
 * declares no members for it to supply.
 */
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Droid.Services
{
    public class SettingsServiceImplementation : ISettingsService
    {
        public static void Initialize()
        {
            new SettingsServiceImplementation();
            DependencyService.Register<ISettingsService, SettingsServiceImplementation>();
        }
    }
}
