// Stands in for Plugin.DeviceInfo's CrossDeviceInfo: the device's id, stable across runs (kept on disk).
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        static IDeviceInfo current;

        public static IDeviceInfo Current => current ?? (current = new DeviceInfoImplementation());
    }

    public class DeviceInfoImplementation : IDeviceInfo
    {
        public string Id => Acr.DeviceInfo.InstallationId.Value;
    }
}

namespace Plugin.DeviceInfo.Abstractions
{
    public interface IDeviceInfo
    {
        /// <summary>The device's unique id.</summary>
        string Id { get; }
    }
}
