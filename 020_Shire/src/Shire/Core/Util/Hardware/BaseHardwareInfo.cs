/*
 * Supplies device hardware details by forwarding most properties, and the async feature check, to
 * the Acr.DeviceInfo Hardware object. Platform subclasses must supply the OS version, the
 * incremental Android version, the analytics and advertising IDs, the build number and
 * adaptive-streaming support.
 */
using Acr.DeviceInfo;
using System;
using System.Threading.Tasks;
using Pelrenia.FitPro1.DataObjects;
using DeviceInfo = Acr.DeviceInfo.DeviceInfo;

namespace Shire.Core.Util.Hardware
{
    public abstract class BaseHardwareInfo : IHardwareInfo, IHardware
    {
        public int ScreenHeight => DeviceInfo.Hardware.ScreenHeight;
        public int ScreenWidth => DeviceInfo.Hardware.ScreenWidth;
        public string DeviceId => DeviceInfo.Hardware.DeviceId;
        public string Manufacturer => DeviceInfo.Hardware.Manufacturer;
        public string Model => DeviceInfo.Hardware.Model;
        public virtual string OperatingSystem => DeviceInfo.Hardware.OperatingSystem;
        /// <summary>
        /// These checks compare the OS enum, not the OperatingSystem string, so a subclass that
        /// overrides that string leaves them unchanged.
        /// </summary>
        public virtual bool IsAndroid => OS == OperatingSystemType.Android;
        public virtual bool IsIos => OS == OperatingSystemType.iOS;
        public abstract string OperatingSystemVersion { get; }
        public abstract string AndroidOsIncrementalVersion { get; }
        public abstract string AnalyticsDeviceId { get; }
        public abstract Task<string> GetAdvertisingId();
        public abstract int BuildNumber { get; }
        public bool IsSimulator => DeviceInfo.Hardware.IsSimulator;
        public bool IsTablet => DeviceInfo.Hardware.IsTablet;
        public OperatingSystemType OS => DeviceInfo.Hardware.OS;
        public abstract bool SupportsAdaptiveStreaming { get; }

        public Task<bool> HasFeature(Feature feature) => DeviceInfo.Hardware.HasFeature(feature);
    }
}
