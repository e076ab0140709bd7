/*
 * Makes this class the IFileStorageService that DependencyService hands out once Initialize has
 * run; the interface declares nothing to implement.
 */
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Droid.Services
{
    public class FileStorageServiceImplementation : IFileStorageService
    {
        public static void Initialize()
        {
            new FileStorageServiceImplementation();
            DependencyService.Register<IFileStorageService, FileStorageServiceImplementation>();
        }
    }
}
