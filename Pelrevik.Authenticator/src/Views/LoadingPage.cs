/*
 * Shows a black screen with one 150 by 150 lock image button in the centre; tapping it runs the
 * bound view model's TryUnlockCommand.
 */
using Pelrevik.Authenticator.Assets;
using Pelrevik.Authenticator.ViewModels;
using Pelrevik.Authenticator.Views.Abstracts;
using Pelrevik.Xam.Library.Controls;
using Xamarin.Forms;
using ImageButton = Pelrevik.Xam.Library.Controls.ImageButton;

namespace Pelrevik.Authenticator.Views
{
    public class LoadingPage : BasePageBase
    {
        public LoadingPage()
        {
            var b = new ImageButton
            {
                BackgroundColor = Color.Transparent,
                BorderWidth = 0,
                Source = AssetsConstants.SvgAsFileImageSource("button_lock.svg", 150, 150),
                Orientation = ImageOrientation.ImageOnly,
                ImageWidthRequest = 150,
                ImageHeightRequest = 150
            };

            // With proportional position and absolute size, x = (layout width − 150) × 0.5; on a
            // 400-wide layout that is 125, which centres the button both ways.
            AbsoluteLayout.SetLayoutFlags(b, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(b, new Rectangle(0.5, 0.5, 150, 150));

            var layout = new AbsoluteLayout
            {
                Children = { b }
            };

            BackgroundColor = Color.Black;

            Content = layout;

            // The command resolves against the page's binding context, which this constructor does
            // not set.
            b.SetBinding<LoadingPageViewModel>(Button.CommandProperty, item => item.TryUnlockCommand);
        }
    }
}
