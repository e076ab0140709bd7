/*
 * Initialize registers this class so that DependencyService.Get<IEmailService>() can supply it;
 * IEmailService has no members.
 */
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Droid.Services
{
    public class EmailServiceImplementation : IEmailService
    {
        public static void Initialize()
        {
            new EmailServiceImplementation();
            DependencyService.Register<IEmailService, EmailServiceImplementation>();
        }
    }
}
