/*
 * Reports whether a string has visible content. The meaning can be flipped by ConversionSetting.
 */
using MvvmCross.Platform.Converters;
using System;
using System.Globalization;
using MvvmCross.Platform.IoC;

namespace Shire.Core.Converters
{
	[MvxUnconventional]
	public class StringValidBoolValueConverter : MvxValueConverter<string,bool>
	{
		public NullConversionSetting ConversionSetting { get; set;}

		public enum NullConversionSetting { FalseIfNull, TrueIfNull }

		public StringValidBoolValueConverter(NullConversionSetting conversionSetting = NullConversionSetting.FalseIfNull)
		{
			ConversionSetting = conversionSetting;
		}

		protected override bool Convert(string value, Type targetType, object parameter, CultureInfo culture)
		{
			// With FalseIfNull, "abc" gives true, while null, "" or "  " give false. TrueIfNull
			// reverses both results.
			var isNull = ConversionSetting == NullConversionSetting.TrueIfNull;
			if (!String.IsNullOrWhiteSpace (value)) {
				return !isNull;
			}
			return isNull;
		}
	}
}
