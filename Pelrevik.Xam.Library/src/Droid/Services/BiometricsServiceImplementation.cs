/*
 * Registers this class with DependencyService as the IBiometricsService; that interface declares
 * no members, so the class adds none.
 */
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Droid.Services
{
    public class BiometricsServiceImplementation : IBiometricsService
    {
        public static void Initialize()
        {
            new BiometricsServiceImplementation();
            DependencyService.Register<IBiometricsService, BiometricsServiceImplementation>();
        }
    }
}
