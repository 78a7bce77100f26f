/*
 * Maps a nullable bool to one of three strings, and maps those strings back to a nullable bool.
 */
using System;
using MvvmCross.Platform.Converters;
using System.Globalization;

namespace Shire.Core.Converters
{
    public class BoolToStringConverter : MvxValueConverter<bool?, string>
    {
        private readonly string trueValue;
        private readonly string falseValue;
        /// <summary>
        /// Defaults to null, so a missing value converts to null unless the caller supplies text.
        /// </summary>
        private readonly string nullValue;

        public BoolToStringConverter(string trueValue, string falseValue, string nullValue = null)
        {
            this.trueValue = trueValue;
            this.falseValue = falseValue;
            this.nullValue = nullValue;
        }

        protected override string Convert(bool? value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!value.HasValue)
            {
                return nullValue;
            }
            if (value.Value)
            {
                return trueValue;
            }
            return falseValue;
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive. trueValue is checked first, so it wins if
        /// both strings are equal. Any other text, including null, gives null.
        /// </summary>
        protected override bool? ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.Equals(trueValue, value))
            {
                return true;
            }
            if (string.Equals(falseValue, value))
            {
                return false;
            }
            return null;
        }
    }
}
