/*
 * Shows a meters-per-second speed as text in km/h when the binding parameter is true and in mph
 * otherwise.
 */
using MvvmCross.Platform.Converters;
using Shire.Core.Converters;
using System;
using System.Globalization;
using UnitConversion;

namespace Shire.Core.Util.Units
{
    public class MpsToSpeedConverter : MvxValueConverter<double, string>
    {
        protected override string Convert(double value, Type targetType, object parameter, CultureInfo culture)
        {            
            var useMetric = parameter.GetBool(false);

            // ToString with no arguments formats with the current culture and ignores the culture
            // argument.
            return UnitUtil.Ensure(UnitConversion.SpeedUnit.Mps, useMetric ? UnitConversion.SpeedUnit.Kph : UnitConversion.SpeedUnit.Mph, value, 1).ToString();
        }

    }
}
