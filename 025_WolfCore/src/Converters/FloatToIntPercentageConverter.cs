/*
 * Converts a fraction between 0 and 1 into a whole-number percentage for display, and a percentage
 * back into a fraction, clamping both directions to range.
 */
#region

using System;
using System.Globalization;
using fenreVio.Mathematics;
using MvvmCross.Platform.Converters;

#endregion

namespace Wolf.Core.Converters
{
    public class FloatToIntPercentageConverter : MvxValueConverter<float, int>
    {
        #region Overrides of MvxValueConverter<float,int>

        protected override int Convert(float value, Type targetType, object parameter, CultureInfo culture)
        {
            var clamped = MathUtils.Clamp(value, 0f, 1f);
            // Math.Round on a double uses banker's rounding by default. For example, 0.125 gives
            // 12.5, which rounds to 12, while 0.375 gives 37.5, which rounds to 38.
            var percent = Math.Round(clamped*100f);

            return (int) percent;
        }

        protected override float ConvertBack(int value, Type targetType, object parameter, CultureInfo culture)
        {
            // Integer division is avoided by dividing by 100f. For example, 150 clamps to 100 and
            // returns 1.0.
            return MathUtils.Clamp(value, 0, 100)/100f;
        }

        #endregion
    }
}
