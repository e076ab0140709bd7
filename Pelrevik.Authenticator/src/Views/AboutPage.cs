using Pelrevik.Authenticator.Assets;
using Pelrevik.Authenticator.Helpers;
using Pelrevik.Authenticator.ViewModels;
using Pelrevik.Authenticator.Views.Abstracts;
using Pelrevik.Xam.Library.Controls;
using Xamarin.Forms;

namespace Pelrevik.Authenticator.Views
{
    public class AboutPage : BasePageBase
    {
        public AboutPage()
        {
            Title = "About";

            // Used below as the scroll view's top padding, so the content starts 60 units below
            // the top, with 10 at the bottom.
            var scrollTopPadding = 60;

            var logoImage = new Image
            {
                Source = AssetsConstants.SvgAsFileImageSource("pageicon_pelrevik_about.svg", 240, 100),
            };

            // This label gets no binding, so it shows whatever ControlHelpers.GetLabel gives it;
            // it sits alone in the fixed 100-unit row under the logo.
            var titleLabel = ControlHelpers.GetLabel(MainStyleType.Normal, null, TextAlignment.Center, TextAlignment.Center);

            // Each detail row pairs an end-aligned title in column 0 with a start-aligned value in
            // column 1, so the two texts meet at the grid's centre line.
            var deviceModelTitleLabel = ControlHelpers.GetLabel(MainStyleType.Normal, null, TextAlignment.End, TextAlignment.Start);
            deviceModelTitleLabel.SetBinding<AboutPageViewModel>(Label.TextProperty, item => item.DeviceModelTitle);

            var deviceModelValueLabel = ControlHelpers.GetLabel(MainStyleType.Normal, null, TextAlignment.Start, TextAlignment.Start);
            deviceModelValueLabel.SetBinding<AboutPageViewModel>(Label.TextProperty, item => item.DeviceModelValue);

            var osVersionTitleLabel = ControlHelpers.GetLabel(MainStyleType.Normal, null, TextAlignment.End, TextAlignment.Start);
            osVersionTitleLabel.SetBinding<AboutPageViewModel>(Label.TextProperty, item => item.DeviceOsVersionLabel);

            var osVersionValueLabel = ControlHelpers.GetLabel(MainStyleType.Normal, null, TextAlignment.Start, TextAlignment.Start);
            osVersionValueLabel.SetBinding<AboutPageViewModel>(Label.TextProperty, item => item.DeviceOsVersionValue);

            var appOsVersionTitleLabel = ControlHelpers.GetLabel(MainStyleType.Normal, null, TextAlignment.End, TextAlignment.Start);
            appOsVersionTitleLabel.SetBinding<AboutPageViewModel>(Label.TextProperty, item => item.AppOsVersionTitle);

            var appOsVersionValueLabel = ControlHelpers.GetLabel(MainStyleType.Normal, null, TextAlignment.Start, TextAlignment.Start);
            appOsVersionValueLabel.SetBinding<AboutPageViewModel>(Label.TextProperty, item => item.AppOsVersionValue);

            var infoLabel = ControlHelpers.GetLabel(MainStyleType.Normal, null, TextAlignment.Center, TextAlignment.Center);
            infoLabel.SetBinding<AboutPageViewModel>(Label.TextProperty, item => item.DevelopedBy);

            var copyrightLabel = ControlHelpers.GetLabel(MainStyleType.Normal, null, TextAlignment.Center, TextAlignment.Start);
            copyrightLabel.SetBinding<AboutPageViewModel>(Label.TextProperty, item => item.CopyrightText);

            var copyrightLink = new Hyperlink
            {
                HorizontalTextAlignment = TextAlignment.Center
            };
            // The URL text is bound through Label.TextProperty, so the link shows the site address
            // itself.
            copyrightLink.SetBinding<AboutPageViewModel>(Label.TextProperty, item => item.CopyRightSiteUrl);

            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(100, GridUnitType.Absolute) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(60, GridUnitType.Absolute) },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                },
            };
            // Full-width items are added to column 0 and then spanned across both columns; the
            // detail rows instead use one cell per column.
            grid.Children.Add(logoImage, 0, 0);
            Grid.SetColumnSpan(logoImage, 2);
            grid.Children.Add(titleLabel, 0, 1);
            Grid.SetColumnSpan(titleLabel, 2);

            grid.Children.Add(deviceModelTitleLabel, 0, 2);
            grid.Children.Add(deviceModelValueLabel, 1, 2);

            grid.Children.Add(osVersionTitleLabel, 0, 3);
            grid.Children.Add(osVersionValueLabel, 1, 3);

            grid.Children.Add(appOsVersionTitleLabel, 0, 4);
            grid.Children.Add(appOsVersionValueLabel, 1, 4);

            // This overload takes left, right, top, bottom, so columns 0 to 2 and rows 5 to 6 put
            // the credit in row 5 across both columns.
            grid.Children.Add(infoLabel, 0, 2, 5, 6);

            grid.Children.Add(copyrightLabel, 0, 6);
            Grid.SetColumnSpan(copyrightLabel, 2);

            grid.Children.Add(copyrightLink, 0, 7);
            Grid.SetColumnSpan(copyrightLink, 2);

            // The grid is wrapped in a ScrollView so the content can still be reached on screens
            // too short to show every row.
            var scrollView = new ScrollView
            {
                IsClippedToBounds = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, scrollTopPadding, 0, 10),
                Content = grid
            };
            Content = scrollView;
        }
    }
}
