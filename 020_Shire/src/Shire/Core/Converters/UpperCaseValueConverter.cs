/*
 * Upper-cases text using the current culture. A null value stays null.
 */
using System;
using MvvmCross.Platform.Converters;
using System.Globalization;

namespace Shire.Core.Converters
{
    public class UpperCaseValueConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? null : value.ToUpper();
        }
    }
}
