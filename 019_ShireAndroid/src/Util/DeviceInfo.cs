using MvvmCross.Platform;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.ShireMvx;

namespace Shire.Android.Util
{
    /// <summary>
    /// Whether this device is a console with the app built in, and which kind, as the device information
    /// registered at start-up knows it (no device information yet: not built in).
    /// </summary>
    public static class DeviceInfo
    {
        public static BuiltInType BuiltInType => Mvx.TryResolve<IDeviceInformation>(out var deviceInformation) ? deviceInformation.BuiltInType : BuiltInType.NA;

        public static bool IsBuiltIn() => Mvx.TryResolve<IDeviceInformation>(out var deviceInformation) && deviceInformation.IsBuiltIn;
    }
}
