// Stand-in for Prism 6.x MVVM: BindableBase and the view model locator that wires a page in
// Views to its view model in ViewModels (XPage -> XPageViewModel), resolved from the container.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }

            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool?), typeof(ViewModelLocator), null, propertyChanged: OnAutowireViewModelChanged);

        internal static Func<Page, Type, object> ViewModelFactory { get; set; }

        public static void SetAutowireViewModel(BindableObject bindable, bool? value) => bindable.SetValue(AutowireViewModelProperty, value);

        static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var viewType = bindable.GetType();
            // Unlike Prism, a view whose name already ends in View still gets ViewModel appended,
            // so XView looks for XViewViewModel rather than XViewModel.
            var viewModelType = viewType.Assembly.GetType(viewType.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel");
            if ((bool?)newValue == true && viewModelType != null)
            {
                bindable.BindingContext = ViewModelFactory(bindable as Page, viewModelType);
            }
        }
    }
}
