/*
 * Binding converter between a distance stored in meters and the long-distance unit that UnitUtil
 * chooses for a metric flag. Convert goes from meters to that unit and passes 2 as its final
 * argument. ConvertBack turns the displayed value back into meters.
 */
using MvvmCross.Platform.Converters;
using Shire.Core.Converters;
using System;
using System.Globalization;
using UnitConversion;

namespace Shire.Core.Util.Units
{
    public class MetersToDistanceConverter : MvxValueConverter<double, double>
    {
        protected override double Convert(double value, Type targetType, object parameter, CultureInfo culture)
        {            
            // A missing or unreadable parameter counts as false, which means not metric.
            var useMetric = parameter.GetBool(false);
            return UnitUtil.Ensure(UnitConversion.DistanceUnit.M, UnitUtil.GetDistanceUnit(useMetric), value, 2);            
        }

        protected override double ConvertBack(double value, Type targetType, object parameter, CultureInfo culture)
        {
            var useMetric = parameter.GetBool(false);
            return UnitUtil.EnsureMeters(UnitUtil.GetDistanceUnit(useMetric), value);
        }
    }
}
