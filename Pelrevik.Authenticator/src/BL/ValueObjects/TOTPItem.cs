/*
 * Bindable account record that notifies bindings through Prism's SetProperty, which raises
 * PropertyChanged only when the value differs. TOTPManager fills Code and AboutToExpire from the
 * current period; only Id, Title, Details, Secret and WebImage are saved.
 */
using Prism.Mvvm;

namespace Pelrevik.Authenticator.BL.ValueObjects
{
    /// <summary>
    /// One account: the site (Title), the account name (Details), its Base32 secret and its current code.
    /// </summary>
    public class TOTPItem : BindableBase
    {
        private string _id;
        private string _title;
        private string _details;
        private string _secret;
        private string _code;
        private bool _aboutToExpire;
        private string _webImage;
        private bool _animate;

        /// <summary>
        /// Empty until the item is saved.
        /// </summary>
        public string Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public string Details
        {
            get => _details;
            set => SetProperty(ref _details, value);
        }

        public string Secret
        {
            get => _secret;
            set => SetProperty(ref _secret, value);
        }

        /// <summary>
        /// The current six-digit code, written by TOTPManager on load, on save and whenever the
        /// 30-second period changes.
        /// </summary>
        public string Code
        {
            get => _code;
            set => SetProperty(ref _code, value);
        }

        /// <summary>
        /// True during the last five seconds of a period, set for all items at once.
        /// </summary>
        public bool AboutToExpire
        {
            get => _aboutToExpire;
            set => SetProperty(ref _aboutToExpire, value);
        }

        public string WebImage
        {
            get => _webImage;
            set => SetProperty(ref _webImage, value);
        }

        public bool Animate
        {
            get => _animate;
            set => SetProperty(ref _animate, value);
        }
    }
}
