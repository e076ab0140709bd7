/*
 * A bare view model for the master menu page; it only passes the navigation service to the base
 * class.
 */
using Prism.Navigation;
using Pelrevik.Authenticator.ViewModels.Abstracts;

namespace Pelrevik.Authenticator.ViewModels
{
    internal class MasterMenuPageViewModel : BaseViewModelBase
    {
        public MasterMenuPageViewModel(INavigationService navigationService) : base(navigationService)
        {
        }
    }
}
