/*
 * Turns an Android fingerprint check into a task. AuthenticateAsync returns an already completed
 * failure when there is no sensor or no enrolled finger. Otherwise it shows the reason as a toast,
 * starts listening with this object as the callback, and returns a pending task that one of the
 * three callbacks completes. Each call replaces the shared task source and cancellation signal, so
 * any callback completes the latest request's task.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Hardware.Fingerprints;
using Android.OS;
using Android.Widget;
using Pelrevik.Authenticator.Services;
using Application = Android.App.Application;

namespace Pelrevik.Authenticator.Droid.Services
{
    /// <summary>
    /// Listens on the fingerprint sensor until the enrolled finger is read, another finger is
    /// read, or the user cancels.
    /// </summary>
    public class FingerprintPatchedImplementation : FingerprintManager.AuthenticationCallback, IFingerprintPatched
    {
        private TaskCompletionSource<FingerprintResult> _result;
        private CancellationSignal _cancel;

        public Task<FingerprintResult> AuthenticateAsync(string reason)
        {
            var manager = (FingerprintManager)Application.Context.GetSystemService(Context.FingerprintService);
            if (!manager.IsHardwareDetected || !manager.HasEnrolledFingerprints)
            {
                return Task.FromResult(new FingerprintResult { ErrorMessage = "No fingerprint is enrolled on this device." });
            }

            _result = new TaskCompletionSource<FingerprintResult>();
            _cancel = new CancellationSignal();
            Toast.MakeText(Application.Context, reason, ToastLength.Long).Show();
            manager.Authenticate(null, _cancel, 0, this, null);
            return _result.Task;
        }

        public override void OnAuthenticationSucceeded(FingerprintManager.AuthenticationResult result)
        {
            _result.TrySetResult(new FingerprintResult { Success = true });
        }

        public override void OnAuthenticationFailed()
        {
            // A non-matching finger stops the listening, so one wrong read ends the attempt. Any
            // error callback that follows the cancel is ignored, because the result is already
            // set.
            _cancel.Cancel();
            _result.TrySetResult(new FingerprintResult { ErrorMessage = "Fingerprint not recognized." });
        }

        public override void OnAuthenticationError(int errMsgId, string errString)
        {
            // Sensor errors pass the system's own message through; once a result exists,
            // TrySetResult ignores them.
            _result.TrySetResult(new FingerprintResult { ErrorMessage = errString });
        }
    }
}
