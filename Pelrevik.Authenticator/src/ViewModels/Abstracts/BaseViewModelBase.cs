/*
 * Shared base for Prism view models. It keeps the navigation service, resolves the page dialog
 * service from the app's container, exposes a bindable title and busy flag, and provides empty
 * virtual hooks for page appearance and navigation. SafeOperationAsync toggles NotBusy and turns
 * exceptions into a report and an alert. NotBusyAndIsValidWrapperAsync looks up a FluentValidation
 * validator for the model's type and shows its messages.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using FluentValidation;
using Pelrevik.Authenticator.Helpers;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Prism.Unity;
using Unity;
using Xamarin.Forms;

namespace Pelrevik.Authenticator.ViewModels.Abstracts
{
    internal abstract class BaseViewModelBase : BindableBase, INavigationAware, IBaseViewModelPageEvents
    {
        private string _pageTitle;
        private bool _notBusy = true;

        protected BaseViewModelBase(INavigationService navigationService)
        {
            NavigationService = navigationService;
            // Resolved once here, so Application.Current must already be a PrismApplication with
            // its container built when a view model is created.
            PageDialogService = ((PrismApplication)Application.Current).Container.Resolve<IPageDialogService>();
        }

        protected INavigationService NavigationService { get; }
        protected IPageDialogService PageDialogService { get; }

        public string PageTitle
        {
            get => _pageTitle;
            set => SetProperty(ref _pageTitle, value);
        }

        public bool NotBusy
        {
            get => _notBusy;
            set => SetProperty(ref _notBusy, value);
        }

        public virtual void OnFirstAppearing()
        {
        }

        public virtual void OnAppearing()
        {
        }

        public virtual void OnDisappearing()
        {
        }

        public virtual void OnNavigatedTo(NavigationParameters parameters)
        {
        }

        protected Task DisplayAlertAsync(string title, string message) => PageDialogService.DisplayAlertAsync(title, message, "OK");

        protected Task NavigateAsync(string name, NavigationParameters parameters = null) => NavigationService.NavigateAsync(name, parameters);

        /// <summary>
        /// The leading slash makes Prism navigate absolutely, replacing the page stack with the
        /// root master-detail page.
        /// </summary>
        protected Task NavigateToRootAsync() => NavigationService.NavigateAsync("/" + AppPages.NameRootMasterDetailPage);

        /// <summary>
        /// Marks the view model busy until the operation ends; an error is reported and shown.
        /// </summary>
        protected async Task SafeOperationAsync(Task operation)
        {
            // The operation is already running when it is passed in, so NotBusy covers only the
            // wait for it; finally restores it even after an error.
            NotBusy = false;
            try
            {
                await operation;
            }
            catch (Exception ex)
            {
                ex.Report(Xamarin.Insights.Severity.Error);
                await DisplayAlertAsync("Error occurred", ex.Message);
            }
            finally
            {
                NotBusy = true;
            }
        }

        /// <summary>
        /// False while busy, or when the validator of the model's type finds it invalid, which the
        /// user is shown.
        /// </summary>
        protected async Task<bool> NotBusyAndIsValidWrapperAsync(object model)
        {
            if (!NotBusy)
            {
                return false;
            }

            // Matches the exact runtime type: for a TOTPItem this finds TOTPItemValidator, and a
            // model with no validator counts as valid. A new validator instance is created on each
            // call.
            var validatorType = AssemblyScanner.FindValidatorsInAssemblyContaining<BaseViewModelBase>()
                .FirstOrDefault(v => v.InterfaceType == typeof(IValidator<>).MakeGenericType(model.GetType()))?.ValidatorType;
            var result = validatorType == null ? null : ((IValidator)Activator.CreateInstance(validatorType)).Validate(new ValidationContext<object>(model));
            if (result == null || result.IsValid)
            {
                return true;
            }

            // Example: an item with an empty Title and Secret shows "Site is required." and "Key
            // is required." on separate lines.
            await DisplayAlertAsync("Please check", string.Join("\n", result.Errors.Select(e => e.ErrorMessage)));
            return false;
        }
    }
}
