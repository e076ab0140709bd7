/*
 * Initialize must run before DependencyService.Get<IHardwareAuthenticationService>() can resolve
 * to this class; the interface is empty, so the class implements no members.
 */
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Droid.Services
{
    public class HardwareAuthenticationServiceImplementation : IHardwareAuthenticationService
    {
        public static void Initialize()
        {
            new HardwareAuthenticationServiceImplementation();
            DependencyService.Register<IHardwareAuthenticationService, HardwareAuthenticationServiceImplementation>();
        }
    }
}
