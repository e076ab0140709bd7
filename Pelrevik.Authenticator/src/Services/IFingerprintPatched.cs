using System.Threading.Tasks;

namespace Pelrevik.Authenticator.Services
{
    /// <summary>
    /// The fingerprint sensor of the platform.
    /// </summary>
    public interface IFingerprintPatched
    {
        Task<FingerprintResult> AuthenticateAsync(string reason);
    }

    public class FingerprintResult
    {
        public bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }
}
