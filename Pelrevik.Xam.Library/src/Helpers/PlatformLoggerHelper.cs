namespace Pelrevik.Xam.Library.Helpers
{
    /// <summary>
    /// Where the platform logger writes, and the namespace it puts before each log tag.
    /// </summary>
    public static class PlatformLoggerHelper
    {
        public static string LogFolder { get; set; }
        public static string PrependNamespace { get; set; }
    }
}
