/*
 * An empty content page with no content or behaviour of its own.
 */
using Xamarin.Forms;

namespace Pelrevik.Authenticator.Views
{
    public class BlankPage : ContentPage
    {
        public BlankPage()
        {
        }
    }
}
