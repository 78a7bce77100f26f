/*
 * Shows a Wi-Fi network's display name. It gives an empty string when the network or its name is
 * null, so the bound text never receives null.
 */
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;
using Shire.Core.Wifi;

namespace Wolf.Android
{
    public class WifiNetworkNameConverter : MvxValueConverter<WifiNetworkInfo, string>
    {
        protected override string Convert(WifiNetworkInfo value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.DisplayName ?? "";
        }
    }
}
