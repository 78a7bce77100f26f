/*
 * Chooses the metric text for true and the imperial text for false. This is one-way only.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.IoC;

namespace Shire.Core.Converters
{
	[MvxUnconventional]
	public class BoolToUnitsConverter : MvxValueConverter<bool,string>
	{
		private string MetricUnits { get; set; }
		private string ImperialUnits { get; set; }
		public BoolToUnitsConverter(string metric, string imperial)
		{
			MetricUnits = metric;
			ImperialUnits = imperial;
		}
		protected override string Convert(bool value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value == false) {
				return ImperialUnits;
			}
			return MetricUnits;
		}
	}
}
