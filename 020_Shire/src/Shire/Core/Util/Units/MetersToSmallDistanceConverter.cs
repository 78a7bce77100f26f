/*
 * Binding converter between a distance stored in meters and the small-distance unit that UnitUtil
 * chooses for a metric flag. It has the same structure as the long-distance converter, but it uses
 * GetSmallDistanceUnit in both directions.
 */
using MvvmCross.Platform.Converters;
using Shire.Core.Converters;
using System;
using System.Globalization;
using UnitConversion;

namespace Shire.Core.Util.Units
{
    public class MetersToSmallDistanceConverter : MvxValueConverter<double, double>
    {
        protected override double Convert(double value, Type targetType, object parameter, CultureInfo culture)
        {            
            // A missing parameter counts as false, so the imperial branch is used.
            var useMetric = parameter.GetBool(false);
            return UnitUtil.Ensure(UnitConversion.DistanceUnit.M, UnitUtil.GetSmallDistanceUnit(useMetric), value, 2);            
        }

        protected override double ConvertBack(double value, Type targetType, object parameter, CultureInfo culture)
        {
            var useMetric = parameter.GetBool(false);
            return UnitUtil.EnsureMeters(UnitUtil.GetSmallDistanceUnit(useMetric), value);
        }
    }
}
