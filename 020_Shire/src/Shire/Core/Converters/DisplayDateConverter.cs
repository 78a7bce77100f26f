/*
 * Formats dates with the short date pattern and parses text back. Both directions use the current
 * culture rather than the culture argument.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Shire.Core.Converters
{
    public class DisplayDateConverter : MvxValueConverter<DateTime, string>
    {
        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            return value.ToString("d");
        }

        protected override DateTime ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime parsed;
            if (DateTime.TryParse(value, out parsed))
            {
                return parsed;
            }
            // Text that cannot be parsed, including null or empty, yields DateTime.MinValue
            // instead of an error.
            return DateTime.MinValue;
        }
    }
}
