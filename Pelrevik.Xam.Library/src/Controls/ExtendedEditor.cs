/*
 * An Editor that adds a bindable BorderType property, defaulting to Rounded, the only value the
 * BorderType enum has.
 */
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Controls
{
    public class ExtendedEditor : Editor
    {
        public static readonly BindableProperty BorderTypeProperty =
            BindableProperty.Create(nameof(BorderType), typeof(Constants.BorderType), typeof(ExtendedEditor), Constants.BorderType.Rounded);

        public Constants.BorderType BorderType
        {
            get => (Constants.BorderType)GetValue(BorderTypeProperty);
            set => SetValue(BorderTypeProperty, value);
        }
    }
}
