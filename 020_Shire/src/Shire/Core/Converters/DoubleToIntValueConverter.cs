/*
 * Rounds a double to an int using the rounding mode chosen at construction, which defaults to
 * Nearest. ConvertBack simply widens the int back to a double.
 */
using System;
using MvvmCross.Platform.Converters;
using System.Globalization;
using MvvmCross.Platform.IoC;

namespace Shire.Core.Converters
{
	public class DoubleToIntValueConverter : MvxValueConverter<double, int>
	{
		public DoubleRoundingMode RoundingMode { get; set; }

		public DoubleToIntValueConverter(DoubleRoundingMode roundingMode = DoubleRoundingMode.Nearest)
		{
			RoundingMode = roundingMode;
		}
		
		protected override int Convert(double value, Type targetType, object parameter, CultureInfo culture)
		{
			double result = 0;
			switch (RoundingMode) {
				case DoubleRoundingMode.Ceiling:
					result = Math.Ceiling(value);
					break;
				case DoubleRoundingMode.Nearest:
					// Math.Round rounds halves to the even neighbour, so 2.5 gives 2 and 3.5 gives
					// 4.
					result = Math.Round(value);
					break;
				case DoubleRoundingMode.Floor:
					result = Math.Floor(value);
					break;
			}
			// Values outside the int range, and NaN, make Convert.ToInt32 throw an
			// OverflowException.
			return System.Convert.ToInt32(result);
		}

		protected override double ConvertBack(int value, Type targetType, object parameter, CultureInfo culture)
		{
			return value;
		}

		public enum DoubleRoundingMode
		{
			Ceiling,
			Nearest,
			Floor
		}
	}
}
