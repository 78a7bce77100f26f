using Android.Net.Wifi;

namespace Shire.Android.Util
{
    public static class WifiConfigurationExtensions
    {
        /// <summary>
        /// True when the configured network and the given SSID are both set and name the same network
        /// (Android keeps SSIDs wrapped in quotes; the quotes are not part of the name).
        /// </summary>
        public static bool EqualAndPopulatedSsids(this WifiConfiguration config, string ssid)
        {
            var configured = config?.Ssid?.Replace("\"", "");
            var other = ssid?.Replace("\"", "");
            return !string.IsNullOrWhiteSpace(configured) && !string.IsNullOrWhiteSpace(other) && configured == other;
        }
    }
}
