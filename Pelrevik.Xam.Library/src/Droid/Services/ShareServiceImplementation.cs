/*
 * Initialize registers this class so that DependencyService can resolve IShareService to it; the
 * interface has no members.
 */
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Droid.Services
{
    public class ShareServiceImplementation : IShareService
    {
        public static void Initialize()
        {
            new ShareServiceImplementation();
            DependencyService.Register<IShareService, ShareServiceImplementation>();
        }
    }
}
