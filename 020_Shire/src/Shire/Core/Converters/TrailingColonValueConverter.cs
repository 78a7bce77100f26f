/*
 * Appends a colon to bound text; AddTrailingColon is public and static and works without a
 * binding.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Shire.Core.Converters
{
    /**
     * Add a trailing colon to a string.
     */
    public class TrailingColonValueConverter : MvxValueConverter<string, string>
    {
        protected override string Convert(string value, Type targetType, object parameter, CultureInfo culture)
        {
            return AddTrailingColon(value);
        }

        public static string AddTrailingColon(string input)
        {
            // A null input interpolates as empty, giving ":".
            return $"{input}:";
        }

    }
}
