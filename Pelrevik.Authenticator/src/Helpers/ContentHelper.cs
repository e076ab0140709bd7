namespace Pelrevik.Authenticator.Helpers
{
    public static class ContentHelper
    {
        /// <summary>
        /// The texts of a page.
        /// </summary>
        public static T GetContent<T>() where T : new()
        {
            return new T();
        }
    }
}
