/*
 * Default texts for the account list page: its title, the Manual entry, Scan, Load and Cancel
 * buttons, and the messages shown when there are no accounts.
 */
namespace Pelrevik.Authenticator.ViewContents
{
    public class TotpListPageContents
    {
        public string PageTitle { get; set; } = "Authenticator";
        public string ButtonCancel { get; set; } = "Cancel";
        public string ButtonManualEntry { get; set; } = "Manual entry";
        public string ButtonScan { get; set; } = "Scan";
        public string ButtonLoad { get; set; } = "Load";
        public string MessageNoAccounts { get; set; } = "No accounts yet";
        public string MessageAddText { get; set; } = "Tap + to add an account from a QR code or by hand.";
    }
}
