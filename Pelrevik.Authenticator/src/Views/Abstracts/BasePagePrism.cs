/*
 * Turns on Prism's view model auto-wiring, so each derived page gets its view model from
 * ViewModelLocator.
 */
using Prism.Mvvm;
using Xamarin.Forms;

namespace Pelrevik.Authenticator.Views.Abstracts
{
    public abstract class BasePagePrism : ContentPage
    {
        protected BasePagePrism()
        {
            ViewModelLocator.SetAutowireViewModel(this, true);
        }
    }
}
