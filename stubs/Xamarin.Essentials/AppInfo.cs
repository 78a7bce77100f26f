// Stands in for Xamarin.Essentials' AppInfo and DeviceInfo: the running app's package (from its Android
// context) and the device's platform, which is Android.
namespace Xamarin.Essentials
{
    public static class AppInfo
    {
        public static string PackageName => Android.App.Application.Context?.PackageName;
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.Android;

        /// <summary>No screen is attached, so the kind of device cannot be told.</summary>
        public static DeviceIdiom Idiom => DeviceIdiom.Unknown;
    }

    public enum DevicePlatform
    {
        Android,
        iOS,
    }

    public enum DeviceIdiom
    {
        Unknown,
        Tablet,
    }
}
