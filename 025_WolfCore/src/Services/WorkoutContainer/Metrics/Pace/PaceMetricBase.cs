/*
 * Converts speeds into a pace in seconds per kilometre or mile, and picks a minutes-based or
 * hours-based unit label for pace metrics.
 */
using MathNet.Numerics;
using Shire.Core.Util;
using UnitConversion;
using System;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Pace
{
    public abstract class PaceMetricBase : MetricBase
    {
        protected const int paceUnitCutoff = 3600; // after this many seconds, use a larger label

        protected PaceMetricBase(IWorkoutContainer workoutContainer) : base(workoutContainer) { }

        protected string FormattedUnitLabel(double paceValueSeconds, bool isMetric)
        {
            // A pace of an hour or more per distance unit, 3600 seconds or above, switches to the
            // hours label.
            if (paceValueSeconds >= paceUnitCutoff)
            {
                return isMetric ? AppStrings.hrs_per_km : AppStrings.hrs_per_mile;
            }

            return isMetric ? AppStrings.min_per_km : AppStrings.min_per_mile;
        }

        public static double GetPaceFrom(SpeedUnit fromUnit, bool isMetric, double value)
        {
            double speed = isMetric ? UnitUtil.EnsureKph(fromUnit, value) : UnitUtil.EnsureMph(fromUnit, value);
            // Speed is rounded to one decimal, away from zero, before dividing; for example, 6.04
            // mph rounds to 6.0, giving 3600 / 6.0 = 600 seconds per mile.
            speed = Math.Round(speed, 1, MidpointRounding.AwayFromZero);
            // A speed near zero yields 0 instead of an infinite pace, and the final Math.Max keeps
            // a negative speed from producing a negative pace.
            double second = speed.AlmostEqual(0d) ? 0 : 3600 / speed;
            second = double.IsInfinity(second) ? 0 : second;
            return Math.Max(0, second);
        }
    }
}
