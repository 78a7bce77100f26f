/*
 * Multiplies by the converter parameter, and divides by it on the way back.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace Shire.Core.Converters
{
    public class DoubleScalerValueConverter : MvxValueConverter<double, double>
    {
        protected override double Convert(double value, Type targetType, object parameter, CultureInfo culture)
        {
			var intValue = 1d;
			try {
				// Unboxing works only on a boxed double. A null, int or string parameter fails
				// here and the factor stays 1, so value 3 with an int 2 gives 3, while with 2.0 it
				// gives 6.
				intValue = (double)parameter;
			} catch {
				intValue = 1d;
			}
			return intValue * value;
        }

        protected override double ConvertBack(double value, Type targetType, object parameter, CultureInfo culture)
        {
			var intValue = 1d;
			try {
				intValue = (double)parameter;
			} catch {
				intValue = 1d;
			}
			return value / intValue;
        }
    }
}
