/*
 * Describes the device's model and its OS version, both as text and as a Version.
 */
using System;

namespace Pelrevik.Xam.Library.Services
{
    public interface IDeviceSpecificService
    {
        string DeviceModel { get; }
        string DeviceVersion { get; }
        Version DeviceVersionNumber { get; }
    }
}
