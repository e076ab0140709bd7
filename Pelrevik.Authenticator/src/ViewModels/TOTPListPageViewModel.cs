/*
 * Drives the list of authenticator items held by the TOTPManager singleton. Items exposes the
 * manager's own collection, and three manager events keep HasItems, AboutToExpire and
 * ProgressRemaining in step with it. The manager's update timer is switched on while the page is
 * visible and off when the page disappears. New items come from an action sheet that leads to the
 * scanner page, to a gallery image decoded as a QR code, or to the edit page with an empty item.
 * Deleting an item asks for confirmation first.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Prism.Commands;
using Prism.Navigation;
using Pelrevik.Authenticator.Assets;
using Pelrevik.Authenticator.BL;
using Pelrevik.Authenticator.BL.ValueObjects;
using Pelrevik.Authenticator.Helpers;
using Pelrevik.Authenticator.ViewContents;
using Pelrevik.Authenticator.ViewModels.Abstracts;
using Pelrevik.Xam.Library.Helpers;
using Xamarin.Forms;
using WeakEventManager = Pelrevik.Xam.Library.Helpers.WeakEventManager;

namespace Pelrevik.Authenticator.ViewModels
{
    internal class TOTPListPageViewModel : BaseViewModelBase
    {
        private double _progressRemaining;
        private bool _aboutToExpire;
        private bool _hasItems;

        public TOTPListPageViewModel(INavigationService navigationService) : base(navigationService)
        {
            Contents = ContentHelper.GetContent<TotpListPageContents>();

            PageTitle = Contents.PageTitle;

            var manager = TOTPManager.Instance;
            // The manager's InitializeCommand runs before the handlers are attached and before
            // HasItems is first read below, so that first read sees whatever initialization put
            // into Items.
            TOTPManager.Instance.InitializeCommand.Execute(null);

            // listen for when the items collection changes
            WeakEventManager.SetAnyHandler<TOTPListPageViewModel>(this,
                eventHandler => manager.OnItemsChanged += eventHandler,
                eventHandler => manager.OnItemsChanged -= eventHandler,
                (s, e) => s.HasItems = TOTPManager.Instance.Items.Any());

            // setup listener for when the about-to-expire state changes
            WeakEventManager.SetAnyHandler<TOTPListPageViewModel>(this,
                eventHandler => manager.OnAboutToExpireChanged += eventHandler,
                eventHandler => manager.OnAboutToExpireChanged -= eventHandler,
                (s, e) => s.AboutToExpire = TOTPManager.Instance.AboutToExpire);

            // setup listener for percentage remaining
            WeakEventManager.SetAnyHandler<TOTPListPageViewModel>(this,
                eventHandler => manager.OnPercentageRemainingChanged += eventHandler,
                eventHandler => manager.OnPercentageRemainingChanged -= eventHandler,
                (s, e) => s.ProgressRemaining = Convert.ToDouble(TOTPManager.Instance.PercentageRemaining) / 100);

            // HasItems is set once here because the OnItemsChanged handler runs only on later
            // changes; after this, it is refreshed only through that event.
            HasItems = TOTPManager.Instance.Items.Any();

            ScanQrCodeCommand = new DelegateCommand(async () => await ScanAndProcessQrCodeAsync());
            // The item travels under the "TOTPItem" key, the same key TOTPEditPageViewModel reads
            // in OnNavigatedTo; manual entry reuses this command with a new, empty TOTPItem.
            EditItemCommand = new DelegateCommand<TOTPItem>(item => NavigateAsync(AppPages.NameTOTPEditPage, new NavigationParameters {{"TOTPItem", item}}));
        }

        public override void OnAppearing()
        {
            base.OnAppearing();

            // make sure the update timer is enabled
            TOTPManager.Instance.EnableUpdate = true;
        }

        public override void OnDisappearing()
        {
            base.OnDisappearing();

            // disable update to prevent spinning
            TOTPManager.Instance.EnableUpdate = false;
        }

        #region "Commands"

        public DelegateCommand ScanQrCodeCommand { get; set; }
        public DelegateCommand<TOTPItem> EditItemCommand { get; set; }

        /// <summary>
        /// These two commands are expression-bodied, so each read builds a new Command; both run
        /// their work through SafeOperationAsync.
        /// </summary>
        public ICommand NewItemRequestCommand => new Command(async () => await SafeOperationAsync(ShowOnNewItemRequest()));

        public ICommand DeleteItemCommand => new Command(async param => await SafeOperationAsync(DeleteItemAsync(param as TOTPItem)));

        #endregion

        #region "Bindable Properties"

        public TotpListPageContents Contents { get; private set; }

        /// <summary>
        /// Holds a fraction, not a percentage: the constructor's handler divides the manager's
        /// PercentageRemaining by 100, so 75 becomes 0.75.
        /// </summary>
        public double ProgressRemaining
        {
            get => _progressRemaining;
            set => SetProperty(ref _progressRemaining, value);
        }

        public bool AboutToExpire
        {
            get => _aboutToExpire;
            set => SetProperty(ref _aboutToExpire, value);
        }

        /// <summary>
        /// A write-only pass-through to the manager's update flag; it keeps no state of its own.
        /// </summary>
        public bool EnableUpdate
        {
            set => TOTPManager.Instance.EnableUpdate = value;
        }

        /// <summary>
        /// Returns the manager's collection itself, so items the manager adds or removes show in
        /// the list without this view model copying anything.
        /// </summary>
        public ObservableCollection<TOTPItem> Items => TOTPManager.Instance.Items;

        public bool HasItems
        {
            get => _hasItems;
            set => SetProperty(ref _hasItems, value);
        }

        #endregion

        #region "Methods"

        private async Task ShowOnNewItemRequest()
        {
            string cancelText = Contents.ButtonCancel;
            string manualEntryText = Contents.ButtonManualEntry;
            string fromQRCode = Contents.ButtonScan;
            string loadQRCode = Contents.ButtonLoad;

            // The action sheet returns the text of the chosen button, so the answer is matched
            // against the same Contents strings in order. If two labels were equal, the first
            // match would win, and an answer that matches none of them does nothing.
            var action = await PageDialogService.DisplayActionSheetAsync(null, cancelText, null, fromQRCode,
                loadQRCode, manualEntryText);

            if (action == cancelText)
            {
                return;
            }

            if (action == fromQRCode)
            {
                await NavigateAsync(AppPages.NameZXingScannerPage);
                return;
            }

            if (action == loadQRCode)
            {
                await LoadFromGallery();
                return;
            }

            if (action == manualEntryText)
            {
                EditItemCommand.Execute(new TOTPItem());
            }
        }

        private async Task DeleteItemAsync(TOTPItem item)
        {
            if (item == null)
            {
                return;
            }

            const string title = "Please confirm";
            const string message = "Are you sure you want to delete this item?\n\nThis action is not reversible.";
            const string acceptText = "Confirm";
            const string cancelText = "Cancel";

            var perform = await PageDialogService.DisplayAlertAsync(title, message, acceptText, cancelText);
            if (!perform)
            {
                return;
            }

            // Nothing is shown on success; the item leaves the list through the manager's
            // collection, and HasItems changes only if OnItemsChanged fires.
            if (!TOTPManager.Instance.DeleteItem(item.Id))
            {
                await DisplayAlertAsync("Error", "Unable to delete item. Please try again.");
            }
        }

        private async Task ScanAndProcessQrCodeAsync()
        {
            await NavigateAsync(AppPages.NameZXingScannerPage);
        }

        private async Task LoadFromGallery()
        {
            // saveData stays false unless three things succeed: the gallery read reports no error
            // message, the text parses into an item, and the manager saves it. A failure at any
            // step gives the same "Unable to read QR code" alert.
            var saveData = false;

            await QrCodeHelpers.BeginInvokeOnMainThreadAsync(async () =>
            {
                var qrCodeResult = await QrCodeHelpers.LoadQrFromGallery();
                if (string.IsNullOrWhiteSpace(qrCodeResult.ErrorMessage))
                {
                    var totpItem = QrCodeHelpers.AsTOTPItem(qrCodeResult.Result);
                    if (totpItem != null)
                    {
                        saveData = TOTPManager.Instance.SaveItem(totpItem);
                    }
                }

                if (saveData)
                {
                    await DisplayAlertAsync("Success", "Authenticator Item was created successfully.");
                    await NavigationService.GoBackAsync();
                }
                else
                {
                    await DisplayAlertAsync("Error occurred", "Unable to read QR code.");
                }
            });
        }
        #endregion
    }
}
