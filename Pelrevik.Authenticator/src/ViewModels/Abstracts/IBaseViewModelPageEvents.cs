namespace Pelrevik.Authenticator.ViewModels.Abstracts
{
    /// <summary>
    /// Page events that BasePageBase passes on to its view model.
    /// </summary>
    public interface IBaseViewModelPageEvents
    {
        void OnFirstAppearing();
        void OnAppearing();
        void OnDisappearing();
    }
}
