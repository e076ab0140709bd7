namespace Pelrevik.Xam.Library.Services
{
    /// <summary>
    /// Strings kept by key, encrypted, where only this app on this device reads them.
    /// </summary>
    public interface ISecureStorageService
    {
        /// <summary>
        /// Returns null when nothing is stored under the key.
        /// </summary>
        string GetValue(string key);
        void SetValue(string key, string value);
    }
}
