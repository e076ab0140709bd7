/*
 * Extension that sends an exception with its severity to Xamarin Insights.
 */
using System;

namespace Pelrevik.Authenticator.Helpers
{
    public static class ExceptionExtensions
    {
        public static void Report(this Exception exception, Xamarin.Insights.Severity severity)
        {
            Xamarin.Insights.Report(exception, severity);
        }
    }
}
