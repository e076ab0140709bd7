// Stand-in for Xamarin.Insights: reports go to the device log instead of the Insights service.
using System;
using Android.Content;
using Android.Util;

namespace Xamarin
{
    public static class Insights
    {
        public enum Severity
        {
            Error,
            Critical
        }

        public static void Initialize(string apiKey, Context appContext)
        {
            Log.Info("Insights", "initialized");
        }

        public static void Report(Exception exception, Severity warningLevel)
        {
            Log.Error("Insights", $"{warningLevel}: {exception.GetType().Name}: {exception.Message}");
        }
    }
}
