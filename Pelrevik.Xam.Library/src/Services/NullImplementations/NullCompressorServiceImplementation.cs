/*
 * Registers this class with DependencyService as the ICompressorService; the interface has no
 * members, so the class does nothing else.
 */
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Services.NullImplementations
{
    public class NullCompressorServiceImplementation : ICompressorService
    {
        public static void Initialize()
        {
            new NullCompressorServiceImplementation();
            DependencyService.Register<ICompressorService, NullCompressorServiceImplementation>();
        }
    }
}
