/*
 * Maps true to trueValue and false to falseValue, which default to 1 and 0. ConvertBack gives true
 * only for an exact match with trueValue.
 */
using System;
using MvvmCross.Platform.Converters;
using System.Globalization;
using MvvmCross.Platform.IoC;

namespace Shire.Core.Converters
{
	[MvxUnconventional]
	public class BoolToFloatValueConverter : MvxValueConverter<bool, float>
	{
		public readonly float falseValue;
		public readonly float trueValue;

		public BoolToFloatValueConverter(float trueValue = 1, float falseValue = 0) : base()
		{
			this.falseValue = falseValue;
			this.trueValue = trueValue;
		}

		protected override float Convert(bool value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == false) return falseValue;
			return trueValue;
		}

		protected override bool ConvertBack(float value, Type targetType, object parameter, CultureInfo culture)
		{
			// The comparison is exact, so a value close to trueValue, such as 0.9999 when
			// trueValue is 1, gives false.
			return value.Equals(trueValue);
		}
	}
}
