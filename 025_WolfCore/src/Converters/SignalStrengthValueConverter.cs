/*
 * Shows an integer signal strength as text followed by the localized percent string, and parses
 * text of that shape back into an integer for two-way binding.
 */
using fenreVio.Api;
using System;
using Wolf.Core.Resources;

namespace Wolf.Core.Converters
{
    using System;
    using System.Globalization;
    using MvvmCross.Platform.Converters;
    using Wolf.Core.Models;

    public class SignalStrengthValueConverter : MvvmCross.Platform.Converters.MvxValueConverter<int, string>
    {
        protected override string Convert(int value, Type targetType, object parameter, CultureInfo culture)
        {
            // The "0" format on an int adds no decimals, so 75 becomes "75" followed by
            // AppStrings.percent.
            return string.Format("{0:0}{1}", 
                value,
                AppStrings.percent);
        }

        protected override int ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            var signalStrength = 0;
            // The percent string and surrounding whitespace are stripped before parsing. If
            // parsing fails, TryParse sets the out value to 0, so unreadable text becomes 0.
            int.TryParse(value.Replace(AppStrings.percent, "").Trim(), out signalStrength);
            return signalStrength;
        }
    }
}
