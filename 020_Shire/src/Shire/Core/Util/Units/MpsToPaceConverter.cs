/*
 * Turns a speed in meters per second into a pace. It first converts the speed to the unit chosen
 * by the metric flag and then asks UnitUtil for seconds per distance unit.
 */
using System;
using System.Globalization;
using MvvmCross.Platform.Converters;
using Shire.Core.Converters;
using UnitConversion;

namespace Shire.Core.Util.Units
{
    public class MpsToPaceConverter : MvxValueConverter<double, int>
    {
        protected override int Convert(double value, Type targetType, object parameter, CultureInfo culture)
        {
            var useMetric = parameter.GetBool(false);
            UnitConversion.SpeedUnit unit = UnitUtil.GetSpeedUnit(useMetric);
            var convertedValue = UnitUtil.Ensure(UnitConversion.SpeedUnit.Mps, unit, value);
            // The cast drops any fractional seconds instead of rounding them.
            return (int)UnitUtil.PaceSecondsPerDistanceFromSpeed(unit, convertedValue);
        }
    }
}
