// Stand-in for Prism 6.x navigation: a name with a leading "/" makes a new main page, any other
// name is pushed on the navigation of the page the service belongs to; the target's view model
// hears OnNavigatedTo.
using System.Collections.Generic;
using System.Threading.Tasks;
using Unity;
using Xamarin.Forms;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        Task NavigateAsync(string name, NavigationParameters parameters = null);

        Task<bool> GoBackAsync();
    }

    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationParameters parameters);
    }

    public class NavigationParameters : Dictionary<string, object>
    {
        /// <summary>
        /// A missing key reads as null.
        /// </summary>
        public new object this[string key] => TryGetValue(key, out var value) ? value : null;
    }

    class UnityPageNavigationService : INavigationService
    {
        readonly IUnityContainer _container;
        readonly Page _page;

        public UnityPageNavigationService(IUnityContainer container, Page page)
        {
            _container = container;
            _page = page;
        }

        public async Task NavigateAsync(string name, NavigationParameters parameters = null)
        {
            var target = (Page)_container.Resolve<object>(name.TrimStart('/'));
            if (name.StartsWith("/") || _page == null)
            {
                Application.Current.MainPage = target;
            }
            else
            {
                await _page.Navigation.PushAsync(target);
            }

            (target.BindingContext as INavigationAware)?.OnNavigatedTo(parameters ?? new NavigationParameters());
        }

        public async Task<bool> GoBackAsync()
        {
            if (_page == null || _page.Navigation.NavigationStack.Count < 2)
            {
                return false;
            }

            await _page.Navigation.PopAsync();
            return true;
        }
    }
}
