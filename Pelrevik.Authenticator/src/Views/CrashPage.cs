/*
 * An error page built entirely in code: fixed heading and advice labels, followed by a label
 * showing the exception message passed to the constructor. The page is its own binding context, so
 * that last label binds to ExceptionMessage, which is fixed at construction.
 */
using Xamarin.Forms;

namespace Pelrevik.Authenticator.Views
{
    public sealed class CrashPage : ContentPage
    {
        /// <summary>
        /// The parameterless form passes an empty string, which leaves the message label blank.
        /// </summary>
        public CrashPage() : this("")
        {
        }

        public CrashPage(string exceptionMessage)
        {
            // A null argument leaves ExceptionMessage null and the label blank.
            ExceptionMessage = exceptionMessage;

            var topPadding = 0d;
            // Only iOS gets a top padding of 20; other platforms start at 0.
            if (Device.RuntimePlatform == Device.iOS)
            {
                topPadding = 20;
            }

            Padding = new Thickness(10, topPadding, 10, 5);

            var errorLabel = new Label { FontSize = 12 };

            var sl = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 20,
                Margin = 5,
                Children = {
                    new Label { Text="Unexpected Error", FontSize=24, TextColor=Color.Red },
                    new Label { Text="Unfortunately this program has had an unexpected error.", FontSize=16 },
                    new Label { Text="Please close this application and restart.", FontSize=16 },
                    errorLabel
                },
            };

            Content = sl;

            BindingContext = this;
            errorLabel.SetBinding(Label.TextProperty, "ExceptionMessage");

        }

        public string ExceptionMessage { get; }
    }
}
