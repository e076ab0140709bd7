/*
 * Android IAppSpecificService backed by the MainActivity it is given. The version comes from the
 * package manager's info for the app's own package, and image picking is handed to the activity's
 * task-based pick.
 */
using System.IO;
using System.Threading.Tasks;
using Pelrevik.Authenticator.Services;

namespace Pelrevik.Authenticator.Droid.Services
{
    public class AppSpecificServiceImplementation : IAppSpecificService
    {
        private readonly MainActivity _activity;

        public AppSpecificServiceImplementation(MainActivity activity)
        {
            _activity = activity;
        }

        /// <summary>
        /// The versionName of the app's manifest.
        /// </summary>
        public string AppVersionName() => _activity.PackageManager.GetPackageInfo(_activity.PackageName, 0).VersionName;

        public Task<Stream> PickImageAsync() => _activity.PickImageAsync();
    }
}
