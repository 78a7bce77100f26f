// Stands in for Acr.DeviceInfo's hardware information (not served here), written from its callers. The app
// runs as an Android app, so the operating system is Android and the form factor is the device's (Android's screen
// layout); the rest describes the machine it runs on.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Acr.DeviceInfo
{
    public enum OperatingSystemType
    {
        Unknown,
        Android,
        iOS,
        // one caller writes it this way
        IOS = iOS,
    }

    /// <summary>The optional hardware features a device may have.</summary>
    public enum Feature
    {
    }

    public interface IHardware
    {
        int ScreenHeight { get; }
        int ScreenWidth { get; }
        string DeviceId { get; }
        string Manufacturer { get; }
        string Model { get; }
        string OperatingSystem { get; }
        bool IsSimulator { get; }
        bool IsTablet { get; }
        OperatingSystemType OS { get; }
        Task<bool> HasFeature(Feature feature);
    }

    public static class DeviceInfo
    {
        public static IHardware Hardware { get; set; } = new HardwareImpl();
    }

    public class HardwareImpl : IHardware
    {
        /// <summary>No screen is attached to this machine.</summary>
        public int ScreenHeight => 0;
        public int ScreenWidth => 0;

        /// <summary>A stable id of this installation, kept on disk (made on the first read).</summary>
        public string DeviceId => InstallationId.Value;

        public string Manufacturer => "unknown";
        public string Model => Environment.MachineName;
        public string OperatingSystem => Environment.OSVersion.Version.ToString();

        /// <summary>Not an emulator image.</summary>
        public bool IsSimulator => false;
        /// <summary>As Acr reads it on Android: a large or extra-large screen layout (the host's screen is a tablet's).</summary>
        public bool IsTablet => (global::Android.Content.Res.Resources.System.Configuration.ScreenLayout & global::Android.Content.Res.ScreenLayout.SizeMask)
            >= global::Android.Content.Res.ScreenLayout.SizeLarge;
        public OperatingSystemType OS => OperatingSystemType.Android;

        /// <summary>None of the optional hardware features is present here.</summary>
        public Task<bool> HasFeature(Feature feature) => Task.FromResult(false);
    }

    /// <summary>The installation's id (Android's device id): a GUID in a file under the user's application
    /// data folder, shared with the Plugin.DeviceInfo stand-in.</summary>
    public static class InstallationId
    {
        static readonly object sync = new object();
        static string value;

        public static string Path => System.IO.Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
            "device-id");

        public static string Value
        {
            get
            {
                lock (sync)
                {
                    if (value != null)
                        return value;
                    if (File.Exists(Path))
                        value = File.ReadAllText(Path).Trim();
                    if (string.IsNullOrEmpty(value))
                    {
                        value = Guid.NewGuid().ToString("N");
                        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
                        File.WriteAllText(Path, value);
                    }
                    return value;
                }
            }
        }
    }
}
