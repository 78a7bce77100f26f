/*
 * Returns speeds unchanged for metric display and otherwise converts a kph value to mph through
 * UnitUtil.
 */
using Shire.Core.Util.Units;
using UnitConversion;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.Services.Charts
{
    public class SpeedScaler : IChartAxisScaler
    {
        public bool IsMetric { get; set; } = true;

        public SpeedScaler(bool isMetric)
        {
            IsMetric = isMetric;
        }

        public double ScaleValue(double value)
        {
            if (IsMetric)
                return value;

            return UnitUtil.EnsureMph(SpeedUnit.Kph, value);
        }
    }
}
