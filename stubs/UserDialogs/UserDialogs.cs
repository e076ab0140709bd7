// Stand-in for Acr.UserDialogs: Init with the activity, and the instance the app registers.
// The app shows its dialogs through Prism's page dialogs, so the instance has no members.
using Android.App;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; private set; }

        public static void Init(Activity activity)
        {
            Instance = new UserDialogsImpl();
        }

        class UserDialogsImpl : IUserDialogs
        {
        }
    }
}
