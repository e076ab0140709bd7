/*
 * Hosts the side menu as the master pane and a navigation stack as the detail pane, starting on
 * TOTPListPage and swapping in a new stack when a menu entry is chosen.
 */
using Xamarin.Forms;

namespace Pelrevik.Authenticator.Views
{
    public class RootMasterDetailPage : MasterDetailPage
    {
        public RootMasterDetailPage()
        {
            Title = "-";
            var menuPage = new MenuPage();
            Master = menuPage;
            Detail = new NavigationPage(new TOTPListPage())
            {
                BarTextColor = AppTheme.NormalBackgroundColor,
                BarBackgroundColor = AppTheme.TopBarColor,
            };

            menuPage.OnMenuSelect += NavigateTo;
        }

        private void NavigateTo(System.Type pageType)
        {
            // A fresh page is made on every selection, so each page type needs a public
            // parameterless constructor.
            var targetPage = (Page)(System.Activator.CreateInstance(pageType));
            Detail = new NavigationPage(targetPage)
            {
                BarTextColor = AppTheme.NormalBackgroundColor,
                BarBackgroundColor = AppTheme.TopBarColor,
            };

            // Closes the master pane once the new detail page is set.
            IsPresented = false;
        }
    }
}
