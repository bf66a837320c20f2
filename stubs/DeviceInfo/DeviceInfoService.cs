// Plain stand-in for the device info plugin (Acr.MvvmCross.Plugins.DeviceInfo): the device id is
// the setting NORVEVEX_DEVICE_ID where set, else this machine's name, so it stays the same across
// runs.
namespace Acr.MvvmCross.Plugins.DeviceInfo
{
    using System;

    public interface IDeviceInfoService
    {
        string DeviceId { get; }
    }

    public class DeviceInfoService : IDeviceInfoService
    {
        public const string DeviceIdSetting = "NORVEVEX_DEVICE_ID";

        public string DeviceId
        {
            get { return Environment.GetEnvironmentVariable(DeviceIdSetting) ?? Environment.MachineName; }
        }
    }
}
