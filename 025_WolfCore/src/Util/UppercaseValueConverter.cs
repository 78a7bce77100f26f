/*
 * A binding converter that shows a string in upper case by invariant culture rules, ignoring the
 * supplied culture, and passes null through.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Wolf.Core.Util
{
    public class UppercaseValueConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToUpperInvariant();
        }
    }
}
