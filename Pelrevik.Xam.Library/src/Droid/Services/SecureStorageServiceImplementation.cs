using System.IO;
using Android.Provider;
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;
using Application = Android.App.Application;

namespace Pelrevik.Xam.Library.Droid.Services
{
    /// <summary>
    /// Keeps each value AES-encrypted in its own file in the app's files folder; the pass phrase is
    /// the device's Android ID, so the files are of no use on another device.
    /// </summary>
    public class SecureStorageServiceImplementation : ISecureStorageService
    {
        public static void Initialize()
        {
            new SecureStorageServiceImplementation();
            DependencyService.Register<ISecureStorageService, SecureStorageServiceImplementation>();
        }

        #region ISecureStorageService

        public string GetValue(string key)
        {
            var path = GetPath(key);
            return File.Exists(path) ? DependencyService.Get<ICryptoService>().DecryptStringAes(File.ReadAllText(path), PassPhrase) : null;
        }

        public void SetValue(string key, string value)
        {
            File.WriteAllText(GetPath(key), DependencyService.Get<ICryptoService>().EncryptStringAes(value, PassPhrase));
        }

        #endregion ISecureStorageService

        static string PassPhrase => Settings.Secure.GetString(Application.Context.ContentResolver, Settings.Secure.AndroidId);

        static string GetPath(string key) => Path.Combine(Application.Context.FilesDir.AbsolutePath, key + ".secure");
    }
}
