using System;
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Controls
{
    /// <summary>
    /// Label whose text is a web address that a tap opens.
    /// </summary>
    public class Hyperlink : Label
    {
        public Hyperlink()
        {
            GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => Device.OpenUri(new Uri(Text.Contains("://") ? Text : "http://" + Text)))
            });
        }
    }
}
