// Stand-in for Prism.Unity.Forms 6.x: PrismApplication on the real Unity 5 container, the platform
// initializer, page registration for navigation, and the Microsoft.Practices.Unity names the app uses.
using System;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism.Unity
{
    public interface IPlatformInitializer
    {
        void RegisterTypes(IUnityContainer container);
    }

    /// <summary>
    /// Builds the container, lets the platform and the app register, then starts the app.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            Container = new UnityContainer();
            Container.RegisterType<IPageDialogService, PageDialogService>();
            ViewModelLocator.ViewModelFactory = (page, viewModelType) =>
                Container.Resolve(viewModelType, new ParameterOverride("navigationService", new UnityPageNavigationService(Container, page)));
            NavigationService = new UnityPageNavigationService(Container, null);
            initializer?.RegisterTypes(Container);
            RegisterTypes();
            OnInitialized();
        }

        public IUnityContainer Container { get; }

        protected INavigationService NavigationService { get; }

        protected abstract void RegisterTypes();

        protected abstract void OnInitialized();
    }

    public static class UnityExtensions
    {
        public static IUnityContainer RegisterTypeForNavigation<TView>(this IUnityContainer container, string name = null) where TView : Page =>
            container.RegisterTypeForNavigation(typeof(TView), name ?? typeof(TView).Name);

        /// <summary>
        /// A page is found for navigation by its name.
        /// </summary>
        public static IUnityContainer RegisterTypeForNavigation(this IUnityContainer container, Type viewType, string name) =>
            container.RegisterType(typeof(object), viewType, name);
    }
}

namespace Microsoft.Practices.Unity
{
    public class ContainerControlledLifetimeManager : global::Unity.Lifetime.ContainerControlledLifetimeManager
    {
    }

    public static class UnityContainerExtensions
    {
        public static IUnityContainer RegisterInstance<TInterface>(this IUnityContainer container, TInterface instance, global::Unity.Lifetime.IInstanceLifetimeManager lifetimeManager) =>
            container.RegisterInstance(typeof(TInterface), null, instance, lifetimeManager);
    }
}
