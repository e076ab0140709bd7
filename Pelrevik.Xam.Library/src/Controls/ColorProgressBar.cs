using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Controls
{
    /// <summary>
    /// Progress bar whose bar colour can be set or bound.
    /// </summary>
    public class ColorProgressBar : ProgressBar
    {
        public static readonly BindableProperty BarColorProperty =
            BindableProperty.Create(nameof(BarColor), typeof(Color), typeof(ColorProgressBar), Color.Default);

        public Color BarColor
        {
            get => (Color)GetValue(BarColorProperty);
            set => SetValue(BarColorProperty, value);
        }
    }
}
