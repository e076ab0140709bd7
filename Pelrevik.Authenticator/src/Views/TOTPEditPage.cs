/*
 * Builds the form for editing one authenticator entry: labelled site, account and key fields in a
 * scroll view, plus a toolbar button bound to SaveItemCommand. Each field binds straight to the
 * view model's Item, so edits land on that object and saving is left to the command.
 */
using FluentValidation;
using Pelrevik.Authenticator.Assets;
using Pelrevik.Authenticator.BL.ValueObjects;
using Pelrevik.Authenticator.Helpers;
using Pelrevik.Authenticator.ValueConverters;
using Pelrevik.Authenticator.ViewModels;
using Pelrevik.Authenticator.Views.Abstracts;
using Pelrevik.Xam.Library.Controls;
using Xamarin.Forms;

namespace Pelrevik.Authenticator.Views
{
    public class TOTPEditPage : BasePageBase
    {
        public TOTPEditPage()
        {
            Padding = new Thickness(10);

            // When IsIos7 is true the item gets no icon.
            var toolbarItem = new ExtendedToolbarItem
                {
                    Priority = 1,
                    Order = ToolbarItemOrder.Primary,
                    Text = "New Authenticator",
                    Icon = IsIos7 ? null : AssetsConstants.SvgAsFileImageSource("toolbar_check.svg", 20, 20),
                    RecreateButtonAsCustom = true,
                    ImageHeight = 20,
                    ImageWidth = 20,
                };
            ToolbarItems.Add(toolbarItem);

            var lblSite = ControlHelpers.GetLabel();
            lblSite.Text = "Site";
            var entSite = new ExtendedEntry
                {
                    Placeholder = "site name",
                    MaxLength = 40
                };
            var lblAccount = ControlHelpers.GetLabel();
            lblAccount.Text = "Account";
            var entAccount = new ExtendedEntry
                {
                    Placeholder = "username",
                    MaxLength = 40
                };
            var lblKey = ControlHelpers.GetLabel();
            lblKey.Text = "Key";
            // MaxLength counts spaces too, so the grouped form in the placeholder uses 19 of the
            // 24 characters.
            var entKey = new ExtendedEntry
                {
                    Placeholder = "abcd efgh ijkl mnop",
                    MaxLength = 24
                };

            var sl = new StackLayout
                {
                    Spacing = 10,
                    Orientation = StackOrientation.Vertical,
                    Children = { lblSite, entSite, lblAccount, entAccount, lblKey, entKey }
                };
            Content = new ScrollView { Content = sl };

            // No BindingContext is set on the toolbar item, so this path resolves against the
            // context it inherits from the page, not against Item.
            toolbarItem.SetBinding(MenuItem.CommandProperty, "SaveItemCommand");

            // BindingContext must already hold a TOTPEditPageViewModel here: any other type makes
            // the cast throw, and null fails on vm.Item.
            var vm = (TOTPEditPageViewModel)BindingContext;
            var item = vm.Item;

            // Entry.Text binds two-way by default, so typing writes back to Title, Details and
            // Secret on this one item object.
            entSite.BindingContext = item;
            entSite.SetBinding(Entry.TextProperty, "Title");
            entAccount.BindingContext = item;
            entAccount.SetBinding(Entry.TextProperty, "Details");
            entKey.BindingContext = item;
            entKey.SetBinding(Entry.TextProperty, "Secret");
            // One-way, so the key field's enabled state follows Id through SecretToEnableConverter
            // and never writes Id back.
            entKey.SetBinding(VisualElement.IsEnabledProperty, "Id", BindingMode.OneWay,
                              new SecretToEnableConverter());
        }
    }
}
