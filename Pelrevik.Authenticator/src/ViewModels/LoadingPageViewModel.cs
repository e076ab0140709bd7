/*
 * Guards entry to the app with a hardware fingerprint check. Each time the page appears,
 * TryUnlockCommand runs if the view model is not busy. A successful check navigates to the root
 * page, while a failure shows an alert and leaves the user on this page.
 */
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Pelrevik.Authenticator.Assets;
using Pelrevik.Authenticator.Helpers;
using Pelrevik.Authenticator.Services;
using Pelrevik.Authenticator.ViewContents;
using Pelrevik.Authenticator.ViewModels.Abstracts;

namespace Pelrevik.Authenticator.ViewModels
{
    internal class LoadingPageViewModel : BaseViewModelBase
    {
        private readonly IFingerprintPatched _fingerprintPatched;

        public LoadingPageViewModel(INavigationService navigationService, IFingerprintPatched fingerprintPatched) : base(navigationService)
        {
            _fingerprintPatched = fingerprintPatched;

            Contents = ContentHelper.GetContent<LoadingPageContents>();

            // ObservesCanExecute ties the command's CanExecute to NotBusy and re-evaluates it when
            // NotBusy changes, so OnAppearing cannot start a second attempt while one is still
            // running.
            TryUnlockCommand = new DelegateCommand(async () => await StartTryUnlockAsync())
                                    .ObservesCanExecute(() => NotBusy);
        }

        public override void OnAppearing()
        {
            if (TryUnlockCommand.CanExecute())
            {
                TryUnlockCommand.Execute();
            }
        }

        public DelegateCommand TryUnlockCommand { get; }
        public LoadingPageContents Contents { get; }

        #region "Methods"

        private async Task StartTryUnlockAsync()
        {
            await DisposableAsyncLock.ExecuteActionWithLockAsync(async () => 
            {
                var authen = await HardwareAuth.AuthenticateAsync(_fingerprintPatched, Contents.MessageAuthTouchId);
                if (!authen.Success)
                {
                    // When the failed result carries no error message, the alert body falls back
                    // to the ButtonLock text from Contents.
                    var sError = authen.ErrorMessage ?? Contents.ButtonLock;
                    await DisplayAlertAsync(Contents.MessageAccessDenied, sError);
                    return;
                }

                await NavigateToRootAsync();
            }, 100);
        }

        #endregion
    }
}
