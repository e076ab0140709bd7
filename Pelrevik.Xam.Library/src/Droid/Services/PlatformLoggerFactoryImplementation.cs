/*
 * Registers this class with DependencyService as the IPlatformLoggerFactory; that interface has no
 * members, so registering in Initialize is all the class does.
 */
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Droid.Services
{
    public class PlatformLoggerFactoryImplementation : IPlatformLoggerFactory
    {
        public static void Initialize()
        {
            new PlatformLoggerFactoryImplementation();
            DependencyService.Register<IPlatformLoggerFactory, PlatformLoggerFactoryImplementation>();
        }
    }
}
