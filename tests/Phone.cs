using System;
using System.IO;
using Android.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pelrevik.Tests
{
    /// <summary>
    /// Starts the text device on a new folder, as a new phone.
    /// </summary>
    static class Phone
    {
        public static TextDevice StartDevice(string folder = null) =>
            TextDevice.Start(folder ?? Path.Combine(Path.GetTempPath(), "pelrevik-tests", Guid.NewGuid().ToString("N")));
    }
}
