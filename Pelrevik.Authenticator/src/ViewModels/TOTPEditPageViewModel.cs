/*
 * Edits one authenticator item. Navigation hands in a TOTPItem, which is mapped onto the view
 * model's own Item. InitializeCommand can then refresh Item from the manager's stored copy by Id,
 * and SaveItemCommand validates and saves Item, going back on success. Item is created in the
 * constructor so the mapping always has a target object.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using AutoMapper;
using Prism.Mvvm;
using Prism.Navigation;
using Pelrevik.Authenticator.BL;
using Pelrevik.Authenticator.BL.ValueObjects;
using Pelrevik.Authenticator.ViewModels.Abstracts;
using Pelrevik.Xam.Library.Helpers;
using Xamarin.Forms;

namespace Pelrevik.Authenticator.ViewModels
{
    internal class TOTPEditPageViewModel : BaseViewModelBase
    {
		public TOTPEditPageViewModel(INavigationService navigationService) : base(navigationService)
		{
		    Item = new TOTPItem();
        }

        public override void OnNavigatedTo(NavigationParameters parameters)
        {
            base.OnNavigatedTo(parameters);

            // Map copies onto the existing Item instead of replacing it, so anything bound to Item
            // keeps the same object.
            Mapper.Map(parameters["TOTPItem"] as TOTPItem, Item);
        }

        #region "Commands"

        /// <summary>
        /// Both commands are expression-bodied, so each read of the property builds a new Command
        /// instance.
        /// </summary>
        public ICommand InitializeCommand => new Command(LoadItem);
        public ICommand SaveItemCommand => new Command(async () => await SafeOperationAsync(UpdateItemAsync()));

        #endregion

        #region "Bindable Properties"
        
        public TOTPItem Item { get; set; }

        #endregion

        #region "Methods"

        private void LoadItem()
        {
            if (Item == null)
            {
                return;
            }

            // If the manager has no item with this Id, as for a newly entered item, Item keeps the
            // values mapped in from navigation.
            var totpItem = TOTPManager.Instance.GetItemById(Item.Id);
            if(totpItem == null)
            {
                return;
            }

            PropertyHelper.CopyAllProperties(Item, totpItem);
        }

        private async Task UpdateItemAsync()
        {
            // The busy and validation check comes before any save; if it fails, the method returns
            // without showing an alert of its own.
            if (!await NotBusyAndIsValidWrapperAsync(Item))
            {
                return;
            }

            if (TOTPManager.Instance.SaveItem(Item))
            {
                await DisplayAlertAsync("Success", "Authenticator Item was updated successfully.");
                await NavigationService.GoBackAsync();
            }
            else
            {
                await DisplayAlertAsync("Error occurred", "Unable to update; please try again.");
            }
        }

        #endregion
    }
}
