/*
 * Builds the authenticator list screen from three stacked parts: an empty-state panel with logo,
 * two message labels and a large plus button, a padded progress bar, and a list of code rows. The
 * page view model's HasItems switches the empty panel against the bar and list, and both the plus
 * button and the toolbar item bind to NewItemRequestCommand. Each row is a TOTPItemViewCell whose
 * Edit and Delete actions find the parent page when invoked and pass the row's item to the view
 * model's commands. TOTPItemView is a logo tile that rocks its frame through a chain of short
 * rotation legs while its item's Animate flag was true at binding time.
 */
using FFImageLoading.Forms;
using Pelrevik.Authenticator.Assets;
using Pelrevik.Authenticator.BL.ValueObjects;
using Pelrevik.Authenticator.Helpers;
using Pelrevik.Authenticator.ValueConverters;
using Pelrevik.Authenticator.ViewContents;
using Pelrevik.Authenticator.ViewModels;
using Pelrevik.Authenticator.Views.Abstracts;
using Pelrevik.Xam.Library.Controls;
using Pelrevik.Xam.Library.Helpers;
using Pelrevik.Xam.Library.ValueConverters;
using Xamarin.Forms;
using Grid = Xamarin.Forms.Grid;
using ListView = Xamarin.Forms.ListView;
using ImageButton = Pelrevik.Xam.Library.Controls.ImageButton;

namespace Pelrevik.Authenticator.Views
{
    public class TOTPListPage : BasePageBase
    {
        public TOTPListPage()
        {
            Title = "Authenticator";
            Padding = new Thickness(0);

            var newItemRequestImageButton = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                BorderWidth = 0,
                VerticalOptions = LayoutOptions.Center,
                Source = AssetsConstants.SvgAsFileImageSource("button_green_plus.svg", 66, 66),
                Orientation = ImageOrientation.ImageOnly,
                ImageWidthRequest = 66,
                ImageHeightRequest = 66,
            };

            // Both labels start empty; their text comes from the MessageNoAccounts and
            // MessageAddText bindings on vm.Contents further down.
            var lblNoAccounts = ControlHelpers.GetLabel("", MainStyleType.Header4, Color.White, TextAlignment.Center, TextAlignment.Start, LineBreakMode.NoWrap);
            var lblMessage = ControlHelpers.GetLabel("", MainStyleType.Normal, Color.White, TextAlignment.Center, TextAlignment.Start, LineBreakMode.WordWrap);

            // The star rows split the height left after the two Auto label rows 3 to 2, so with
            // 500 units left the logo row gets 300 and the button row 200.
            var stk1 = new Grid()
                {
                    BackgroundColor = AppTheme.TopBarColor,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    RowDefinitions = new RowDefinitionCollection()
                        {
                            new RowDefinition { Height = new GridLength(3, GridUnitType.Star) },
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = new GridLength(2, GridUnitType.Star) },
                        },
                    ColumnDefinitions = new ColumnDefinitionCollection()
                        {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                        }
                };
            // The SVG is rendered at 240 by 100 but requested at 192 by 192, with 50 units of
            // margin above and below and none at the sides.
            stk1.Children.Add(new Image
                    {
                        Source = AssetsConstants.SvgAsFileImageSource("pageicon_pelrevik_home.svg", 240, 100),
                        WidthRequest = 192,
                        HeightRequest = 192,
                        Margin = new Thickness(0, 50),
                        VerticalOptions = LayoutOptions.Center,
                    }, 0, 0);
            stk1.Children.Add(lblNoAccounts, 0, 1);
            stk1.Children.Add(lblMessage, 0, 2);
            stk1.Children.Add(newItemRequestImageButton, 0, 3);

            var newTotpToolbarItem = new ExtendedToolbarItem
                {
                    Priority = 1,
                    Order = ToolbarItemOrder.Primary,
                    Text = "New Authenticator",
                    Icon = IsIos7 ? null : AssetsConstants.SvgAsFileImageSource("toolbar_plus.svg", 20, 20),
                    RecreateButtonAsCustom = true,
                    ImageHeight = 20,
                    ImageWidth = 20,
                };
            ToolbarItems.Add(newTotpToolbarItem);

            // No BindingContext is set here, so its ProgressRemaining and AboutToExpire paths
            // resolve against the page's view model.
            var progressBar = new ColorProgressBar();

            // Each row gets one object from Items as its BindingContext; HasUnevenRows lets rows
            // size to their three Auto rows instead of a fixed height.
            var list = new ListView
            {
                IsPullToRefreshEnabled = false,
                HasUnevenRows = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(typeof(TOTPItemViewCell))
            };

            // Wrapping the bar in its own layout gives it padding and one element whose visibility
            // is bound alongside the list.
            var stk3 = new StackLayout
                {
                    Padding = new Thickness(20),
                    Children = { progressBar }

                };

            var stk2 = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Children = { stk1, stk3, list }
                };
            Content = stk2;

            // BindingContext must already hold a TOTPListPageViewModel; another type makes the
            // cast throw, and null fails on vm.Contents.
            var vm = (TOTPListPageViewModel)BindingContext;
            // Contents is read once, so the two message labels stay bound to this object even if
            // the view model later replaces it.
            var contents = vm.Contents;

            newTotpToolbarItem.SetBinding(MenuItem.CommandProperty, "NewItemRequestCommand");
            newItemRequestImageButton.SetBinding(Button.CommandProperty, "NewItemRequestCommand");

            lblNoAccounts.BindingContext = contents;
            lblNoAccounts.SetBinding(Label.TextProperty, "MessageNoAccounts");
            lblMessage.BindingContext = contents;
            lblMessage.SetBinding(Label.TextProperty, "MessageAddText");

            progressBar.SetBinding(ProgressBar.ProgressProperty, "ProgressRemaining");
            progressBar.SetBinding(ColorProgressBar.BarColorProperty, "AboutToExpire", BindingMode.Default,
                                   new AboutToExpireToColorConverter());
            // stk1 takes HasItems through InverseBooleanConverter, while stk3 and list take it
            // directly.
            stk1.SetBinding(VisualElement.IsVisibleProperty, "HasItems", BindingMode.Default,
                            new InverseBooleanConverter());
            stk3.SetBinding(VisualElement.IsVisibleProperty, "HasItems");
            list.SetBinding(VisualElement.IsVisibleProperty, "HasItems");
            list.SetBinding(ListView.ItemsSourceProperty, "Items");
        }

        /// <summary>
        /// One list row: title, current code and details stacked in a grid, plus Edit and Delete
        /// context actions.
        /// </summary>
        public class TOTPItemViewCell : ViewCell
        {
            public TOTPItemViewCell()
            {
                var lblTitle = ControlHelpers.GetLabel(MainStyleType.Header4);
                lblTitle.SetBinding(Label.TextProperty, "Title");
                // TopBarColor is only the starting colour; the AboutToExpire binding below
                // replaces it once the row has a context.
                var lblCode = ControlHelpers.GetLabel(MainStyleType.Header2, TextColor: AppTheme.TopBarColor);
                lblCode.SetBinding(Label.TextProperty, "Code");
                lblCode.SetBinding(Label.TextColorProperty, "AboutToExpire", BindingMode.Default, new AboutToExpireToColorConverter());
                var lblDetails = ControlHelpers.GetLabel();
                lblDetails.SetBinding(Label.TextProperty, "Details");

                // The single Auto column sizes to the widest label rather than stretching across
                // the row.
                var grd = new Grid
                    {
                        RowDefinitions = new RowDefinitionCollection()
                        {
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto },
                            new RowDefinition { Height = GridLength.Auto },
                        },
                        ColumnDefinitions = new ColumnDefinitionCollection()
                        {
                            new ColumnDefinition { Width = GridLength.Auto }
                        },
                        Padding = new Thickness(10),
                    };

                grd.Children.Add(lblTitle, 0, 0);
                grd.Children.Add(lblCode, 0, 1);
                grd.Children.Add(lblDetails, 0, 2);
                View = grd;

                // The page lookup runs when the action is invoked, since the cell has no parent
                // page while its constructor runs.
                var menuItemEdit = new MenuItem
                {
                    Text = "Edit",
                    Command = new Command(sender => {
                        var parentPage = this.FindParentPage<TOTPListPage>();
                        var vm = (TOTPListPageViewModel)parentPage.BindingContext;
                        // sender is the command parameter; anything that is not a TOTPItem reaches
                        // EditItemCommand as null.
                        vm.EditItemCommand.Execute(sender as TOTPItem);
                    })
                };
                // The "." path makes the parameter the cell's own BindingContext, so each action
                // carries the row's item.
                menuItemEdit.SetBinding(MenuItem.CommandParameterProperty, ".");

                var menuItemDelete = new MenuItem
                {
                    Text = "Delete",
                    IsDestructive = true, // red background
                    Command = new Command(sender => {
                        var parentPage = this.FindParentPage<TOTPListPage>();
                        var vm = (TOTPListPageViewModel)parentPage.BindingContext;
                        vm.DeleteItemCommand.Execute(sender as TOTPItem);                                    
                    })
                };
                menuItemDelete.SetBinding(MenuItem.CommandParameterProperty, ".");

                ContextActions.Add(menuItemEdit);
                ContextActions.Add(menuItemDelete);
            }

            /// <summary>
            /// Performs the same lookup and forwarding as the Edit action's lambda.
            /// </summary>
            private void EditItemCommand(object sender)
            {
                var parentPage = this.FindParentPage<TOTPListPage>();
                var vm = (TOTPListPageViewModel)parentPage.BindingContext;
                vm.EditItemCommand.Execute(sender as TOTPItem);
            }

            /// <summary>
            /// Performs the same lookup and forwarding as the Delete action's lambda.
            /// </summary>
            private void DeleteItemCommand(object sender)
            {
                var parentPage = this.FindParentPage<TOTPListPage>();
                var vm = (TOTPListPageViewModel)parentPage.BindingContext;
                vm.DeleteItemCommand.Execute(sender as TOTPItem);
            }
        }

        /// <summary>
        /// Holds <see cref="ExtendedFrame"/>, which hold one <see cref="TOTPItem"/>.
        /// </summary>
        class TOTPItemView : ContentView
        {
            /// <summary>
            /// The frame whose Rotation the wobble drives; the grid inside it turns with it.
            /// </summary>
            readonly ExtendedFrame _box;
            /// <summary>
            /// Copied from the item's Animate only when the binding context changes; DoWobble
            /// checks it before every leg, so clearing it ends the chain at the next step.
            /// </summary>
            bool _animate;

            public TOTPItemView()
            {
                var lblTitle = ControlHelpers.GetLabel(horizontalTextAlignment: TextAlignment.Center);
                lblTitle.HorizontalOptions = LayoutOptions.FillAndExpand;
                lblTitle.SetBinding(Label.TextProperty, "Title");
                // The title shows only while the item's Animate is true, and unlike _animate this
                // binding follows later changes.
                lblTitle.SetBinding(VisualElement.IsVisibleProperty, "Animate");

                var imgLogo = ControlHelpers.GetCachedImageFromSvg("item_default_logo.svg", 50, 50);
                // A blank or null WebImage falls back to the image's LoadingPlaceholder; any other
                // string goes through ImageSource's implicit conversion from string.
                imgLogo.SetBinding(CachedImage.SourceProperty, "WebImage", BindingMode.OneWay,
                                   LambdaValueConverter.OneWay<string, ImageSource>(v => string.IsNullOrWhiteSpace(v) ? imgLogo.LoadingPlaceholder : v));
                imgLogo.Aspect = Aspect.AspectFit;

                // The star row gives the logo all height left after the Auto title row.
                var grd = new Grid
                    {
                    RowDefinitions = new RowDefinitionCollection()
                        {
                            new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                            new RowDefinition { Height = GridLength.Auto }
                        },
                    ColumnDefinitions = new ColumnDefinitionCollection()
                        {
                            new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
                        },
                    Padding = new Thickness(4)
                };
                grd.Children.Add(imgLogo, 0, 0);
                grd.Children.Add(lblTitle, 0, 1);

                _box = new ExtendedFrame
                {
                    BackgroundColor = Color.White,
                    Content = grd,
                    CornerRadius = 5,
                    HasShadow = false,
                    Margin = new Thickness(10, 10, 10, 10)
                };

                Content = _box;
            }

            protected override void OnBindingContextChanged()
            {
                var vm = BindingContext as TOTPItem;
                // A null or non-TOTPItem context stops the wobble and returns early.
                if (vm == null)
                {
                    _animate = false;
                    base.OnBindingContextChanged();
                    return;
                }

                // Read once here, so the wobble follows Animate as it was when this context was
                // assigned, not later changes to it.
                _animate = vm.Animate;

                if (_animate)
                {
                    DoWobble();
                }

                base.OnBindingContextChanged();
            }

            private void DoWobble(int index = 0)
            {
                // A new context can arrive while a leg is running, so that leg is stopped first
                // and only one chain drives the rotation.
                if (this.AnimationIsRunning("SimpleAnimation")) { this.AbortAnimation("SimpleAnimation"); }

                if (!_animate)
                {
                    // Leaves the frame upright when the chain stops.
                    _box.Rotation = 0;
                    return;
                }

                double a = 0, b = 0;

                // Wraps the step back to 0, so the legs cycle 0, 1, 2, 3, 0 and so on without end.
                if (index > 3)
                {
                    index = 0;
                }

                // Traced: step 0 turns 0 to -3 degrees, step 1 -3 to 0, step 2 0 to 3, step 3 3 to
                // 0; one full rock is four legs.
                switch (index)
                {
                    case 3:
                        a = 3;
                        break;
                    case 2:
                        b = 3;
                        break;
                    case 1:
                        a = -3;
                        break;
                    default:
                        b = -3;
                        break;
                }

                // Each leg sets _box.Rotation from a to b over 100 ms at linear speed, so one full
                // rock takes 400 ms.
                var first = new Animation(
                    v => _box.Rotation = v,
                    a, b);

                // Recursion through the finished callback, not a loop: the chain ends when _animate
                // is false at the next call, or when the running leg is aborted.
                first.Commit(this, "SimpleAnimation", length: 100, easing: Easing.Linear, finished: (v, c) => { if (!c) DoWobble(index + 1); });
            }
        }
    }
}
