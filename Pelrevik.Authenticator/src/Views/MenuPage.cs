/*
 * Builds the side menu as a list of titled entries, each tied to a page type. When an entry is
 * selected, its type is passed to the OnMenuSelect callback, and the page that owns the menu
 * decides what to show. If no callback is set, selecting does nothing.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Pelrevik.Authenticator.Views.Abstracts;
using Pelrevik.Xam.Library.Controls;

namespace Pelrevik.Authenticator.Views
{
    public class MenuPage : BasePageBase
    {
        #region Constructors

        public MenuPage()
        {
            Icon = "settings.png";
            Title = " ";
            BackgroundColor = Color.White;

            // MenuItem here is the nested private class below, which takes precedence over
            // Xamarin.Forms.MenuItem inside this class.
            var menuItems = new List<MenuItem>
            {
                new MenuItem ("Home", typeof(TOTPListPage)),
                new MenuItem ("About", typeof(AboutPage)),
            };

            var cellDataTemplate = new DataTemplate(typeof(TextCell));
            // The template binds each cell's text to the item's Title by name, so renaming that
            // property would leave the cells blank.
            cellDataTemplate.SetBinding(TextCell.TextProperty, "Title");

            var mainListView = new ListView
            {
                ItemsSource = menuItems,
                ItemTemplate = cellDataTemplate
            };

            mainListView.SeparatorVisibility = SeparatorVisibility.None;
            // Spacing 0 so the only gap above the list is the Spacer added first.
            var paddedStackLayout = new StackLayout
            {
                Spacing = 0
            };
            paddedStackLayout.Children.Add(new Spacer(40));
            paddedStackLayout.Children.Add(mainListView);

            Content = paddedStackLayout;

            mainListView.ItemSelected += (sender, args) =>
            {
                // The callback is read when selection happens, so a handler attached after
                // construction is still used.
                if (OnMenuSelect != null)
                {
                    var item = (MenuItem)args.SelectedItem;
                    OnMenuSelect(item.TargetType);
                }
            };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Called with the target page type of the selected entry; a setter or += replaces or adds
        /// handlers.
        /// </summary>
        public Action<Type> OnMenuSelect { get; set; }

        #endregion

        #region menu handling

        /// <summary>
        /// Holds a display title and the page type to open; titles are stored in upper case, so
        /// "Home" is shown as "HOME".
        /// </summary>
        private class MenuItem
        {
            public MenuItem(string title, Type targetType)
            {
                Title = title.ToUpperInvariant();
                TargetType = targetType;
            }

            public string Title { get; private set; }
            public Type TargetType { get; private set; }
        }

        #endregion
    }
}
