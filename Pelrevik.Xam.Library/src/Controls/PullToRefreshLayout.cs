/*
 * ContentView subclass that declares no members of its own.
 */
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Controls
{
    public class PullToRefreshLayout : ContentView
    {
    }
}
