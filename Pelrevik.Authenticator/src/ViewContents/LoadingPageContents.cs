/*
 * Default texts for the loading page's fingerprint prompt, retry hint and access-denied message.
 */
namespace Pelrevik.Authenticator.ViewContents
{
    public class LoadingPageContents
    {
        public string MessageAuthTouchId { get; set; } = "Touch the fingerprint sensor to unlock";
        public string ButtonLock { get; set; } = "Tap the lock to try again.";
        public string MessageAccessDenied { get; set; } = "Access denied";
    }
}
