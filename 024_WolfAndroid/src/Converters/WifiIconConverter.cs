using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Shire.Core.Wifi;

namespace Wolf.Android.Converters
{
    /// <summary>
    /// A wifi network to its icon: the bars of its signal level, with a lock for a network that asks for a password
    /// (its security, or the auth type given as the parameter). No network gives no icon.
    /// </summary>
    public class WifiIconConverter : MvxValueConverter<WifiNetworkInfo, int>
    {
        private static readonly int[] OpenIcons =
        {
            Resource.Drawable.ic_wifi_signal_0, Resource.Drawable.ic_wifi_signal_1, Resource.Drawable.ic_wifi_signal_2,
            Resource.Drawable.ic_wifi_signal_3, Resource.Drawable.ic_wifi_signal_4,
        };

        private static readonly int[] LockedIcons =
        {
            Resource.Drawable.ic_wifi_signal_lock_0, Resource.Drawable.ic_wifi_signal_lock_1, Resource.Drawable.ic_wifi_signal_lock_2,
            Resource.Drawable.ic_wifi_signal_lock_3, Resource.Drawable.ic_wifi_signal_lock_4,
        };

        protected override int Convert(WifiNetworkInfo value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return 0;
            var auth = parameter is WifiNetworkInfo.AuthType given ? given : value.Auth;
            var icons = auth == WifiNetworkInfo.AuthType.None ? OpenIcons : LockedIcons;
            return icons[(int)value.WifiRssiLevel];
        }
    }
}
