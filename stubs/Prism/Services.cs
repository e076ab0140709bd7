// Stand-in for Prism 6.x page dialogs: alerts and action sheets shown through the main page.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Services
{
    /// <summary>
    /// Prism's interface also has an action-sheet overload that takes IActionSheetButton items;
    /// this stub has only the string form.
    /// </summary>
    public interface IPageDialogService
    {
        Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton);

        Task DisplayAlertAsync(string title, string message, string cancelButton);

        Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons);
    }

    public class PageDialogService : IPageDialogService
    {
        static Page MainPage => Application.Current.MainPage;

        public Task<bool> DisplayAlertAsync(string title, string message, string acceptButton, string cancelButton) =>
            MainPage.DisplayAlert(title, message, acceptButton, cancelButton);

        public Task DisplayAlertAsync(string title, string message, string cancelButton) =>
            MainPage.DisplayAlert(title, message, cancelButton);

        public Task<string> DisplayActionSheetAsync(string title, string cancelButton, string destroyButton, params string[] otherButtons) =>
            MainPage.DisplayActionSheet(title, cancelButton, destroyButton, otherButtons);
    }
}
