/*
 * Adds build number, adaptive streaming support, Android and iOS flags, and the OS version to the
 * Acr hardware interface.
 */
namespace Shire.Core.Util.Hardware
{
    public interface IHardwareInfo : Acr.DeviceInfo.IHardware
    {
        int BuildNumber { get; }

        bool SupportsAdaptiveStreaming { get; }

        bool IsAndroid { get; }

        bool IsIos { get; }

        string OperatingSystemVersion { get; }
    }
}
