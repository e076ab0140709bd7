/*
 * Reports the device's maker, model and Android release, all read from Android.OS.Build.
 * Initialize registers the class with DependencyService as the IDeviceSpecificService.
 */
using System;
using Android.OS;
using Pelrevik.Xam.Library.Services;
using Xamarin.Forms;

namespace Pelrevik.Xam.Library.Droid.Services
{
    public class DeviceSpecificServiceImplementation : IDeviceSpecificService
    {
        public static void Initialize()
        {
            new DeviceSpecificServiceImplementation();
            DependencyService.Register<IDeviceSpecificService, DeviceSpecificServiceImplementation>();
        }

        #region IDeviceSpecificService

        public string DeviceModel => $"{Build.Manufacturer} {Build.Model}";

        public string DeviceVersion => Build.VERSION.Release;

        /// <summary>
        /// Version.Parse needs at least a major and a minor part, so a release such as "9" throws,
        /// while "8.1.0" gives 8.1.0.
        /// </summary>
        public Version DeviceVersionNumber => Version.Parse(Build.VERSION.Release);

        #endregion IDeviceSpecificService
    }
}
