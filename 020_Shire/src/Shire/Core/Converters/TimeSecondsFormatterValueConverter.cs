/*
 * Formats a number of seconds as text through the shared SecondsFormatter. This is one-way only.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Shire.Core.Converters
{
    public class TimeSecondsFormatterValueConverter : MvxValueConverter<double, string>
    {
        protected override string Convert(double value, Type targetType, object parameter, CultureInfo culture)
        {
            return fenreVio.Formatters.ValueFormatters.SecondsFormatter.Format (value, 0);
        }
    }
}
