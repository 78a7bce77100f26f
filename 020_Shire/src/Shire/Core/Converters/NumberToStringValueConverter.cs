/*
 * Builds a composite format string once, in the constructor, and applies it with string.Format on
 * every conversion. The double subclass can prepend a prefix and parses text back. The long
 * subclass always uses zero decimal places. Parsing back returns 0 when the text does not parse.
 */
using System;
using System.Text;
using MvvmCross.Platform.Converters;
using System.Globalization;
using MvvmCross.Platform.IoC;

namespace Shire.Core.Converters
{
    public abstract class NumberToStringValueConverter<TNumber> : MvxValueConverter<TNumber, string>
        where TNumber : IFormattable
    {
        /// <summary>
        /// This field is set only in the constructor and is never changed afterwards.
        /// </summary>
        private readonly string format;

        public NumberToStringValueConverter( int decimalPlaces = -1, bool showLeadingZero=true, bool showThousandSeparator=false)
        {
            // A negative count means no fixed precision: the value is formatted with its default
            // ToString.
            if (decimalPlaces < 0)
            {
                format = "{0}";
                return;
            }

            var sb = new StringBuilder();

            if (showThousandSeparator)
            {
                // The standard "n" format adds group separators, and its digit count sets the
                // decimals. For example, 2 decimal places give "{0:n2}", which turns 1234.5 into
                // "1,234.50" under an English culture.
                sb.Append ("n");
                if (decimalPlaces >= 0)
                {
                    sb.Append (decimalPlaces);
                }
            }
            else
            {
                // With zero decimal places, a "0" is always used. The "#" form applies only when
                // showLeadingZero is false and there is at least one decimal place.
                if (showLeadingZero || decimalPlaces < 1) {
                    sb.Append ("0");
                } else {
                    sb.Append ("#");
                }

                if (decimalPlaces >= 0)
                {
                    // For example, 2 decimal places with a leading zero give "{0:0.00}", so 0.456
                    // becomes "0.46". Without the leading zero the format is "{0:#.00}", which
                    // gives ".46".
                    sb.Append (".");
                    for (int i = 0; i < decimalPlaces; i++)
                        sb.Append ("0");
                }
            }

            format = "{0:" + sb + "}";
        }

        protected override string Convert(TNumber value, Type targetType, object parameter, CultureInfo culture)
        {
            // string.Format here uses the current culture for separators.
            return string.Format(format, value);
        }
    }

    /// <summary>
    /// The prefix, when set, goes in front of the formatted number. A null prefix adds nothing.
    /// </summary>
    [MvxUnconventional]
    public class DoubleToStringValueConverter : NumberToStringValueConverter<double>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Shire.Core.Converters.DoubleToStringValueConverter"/> class.
        /// </summary>
        /// <param name="decimalPlaces">Decimal places. -1 means unlimited</param>
        /// <param name="showLeadingZero">Show leading zero for sub-1 numbers</param>
        /// <param name="showThousandsSeparator">Show thousands separator for large numbers</param>
        /// <param name="prefix">Text put before the number (e.g. "~" for an estimate); none by default</param>
        public DoubleToStringValueConverter(int decimalPlaces = -1, bool showLeadingZero = true, bool showThousandsSeparator = false, string prefix = null)
            : base(decimalPlaces, showLeadingZero, showThousandsSeparator)
        {
            this.prefix = prefix;
        }

        private readonly string prefix;

        protected override string Convert(double value, Type targetType, object parameter, CultureInfo culture)
            => prefix + base.Convert(value, targetType, parameter, culture);

        protected override double ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            double result;
            // If parsing fails, TryParse leaves result at 0, so unparseable text converts back to
            // 0.
            double.TryParse(value, out result);
            return result;
        }
    }

    /// <summary>
    /// Zero decimal places force the "0" digit form, so showLeadingZero has no effect here.
    /// showThousandsSeparator switches the format to "{0:n0}".
    /// </summary>
    [MvxUnconventional]
    public class LongToStringValueConverter : NumberToStringValueConverter<long>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Shire.Core.Converters.LongToStringValueConverter"/> class.
        /// </summary>
        /// <param name="showLeadingZero">Show leading zero for sub-1 numbers</param>
        /// <param name="showThousandsSeparator">Show thousands separator.</param>
        public LongToStringValueConverter (bool showLeadingZero = true, bool showThousandsSeparator = false)
            : base (0, showLeadingZero, showThousandsSeparator)
        {
        }

        protected override long ConvertBack(string value, Type targetType, object parameter, CultureInfo culture)
        {
            long result;
            Int64.TryParse (value, out result);
            return result;
        }
    }
}
