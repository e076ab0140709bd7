using System;
using System.Threading.Tasks;
using Pelrevik.Authenticator.Services;

namespace Pelrevik.Authenticator.Helpers
{
    public static class HardwareAuth
    {
        /// <summary>
        /// Asks for the fingerprint; when the sensor itself fails, that counts as a denial with its
        /// message.
        /// </summary>
        public static async Task<FingerprintResult> AuthenticateAsync(IFingerprintPatched fingerprint, string reason)
        {
            try
            {
                return await fingerprint.AuthenticateAsync(reason);
            }
            catch (Exception ex)
            {
                ex.Report(Xamarin.Insights.Severity.Error);
                return new FingerprintResult { ErrorMessage = ex.Message };
            }
        }
    }
}
