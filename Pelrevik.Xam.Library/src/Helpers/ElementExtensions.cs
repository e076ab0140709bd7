using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Helpers
{
    public static class ElementExtensions
    {
        /// <summary>
        /// The nearest ancestor of type T, or null.
        /// </summary>
        public static T FindParentPage<T>(this Element element) where T : Page
        {
            var parent = element.Parent;
            while (parent != null && !(parent is T))
            {
                parent = parent.Parent;
            }

            return (T)parent;
        }
    }
}
