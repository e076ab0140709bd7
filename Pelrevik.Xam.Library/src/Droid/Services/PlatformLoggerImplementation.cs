/*
 * Initialize registers this class as the IPlatformLogger in DependencyService; the interface is
 * empty, so nothing else is implemented.
 */
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Droid.Services
{
    public class PlatformLoggerImplementation : IPlatformLogger
    {
        public static void Initialize()
        {
            new PlatformLoggerImplementation();
            DependencyService.Register<IPlatformLogger, PlatformLoggerImplementation>();
        }
    }
}
