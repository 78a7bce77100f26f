/*
 * Describes one stretch of a workout in which incline, resistance, speed and stroke rate stay
 * fixed. Instances come only from the two factories. They clamp speed, stroke rate and the given
 * distance or duration to zero or above, and work out the other of meters and seconds from speed.
 * Incline and resistance pass through unclamped. The Builder delegate lets a caller pick one
 * factory once and then call it with a single length value.
 */
using fenreVio.Mathematics;
using System;

namespace Shire.Core.Util.WorkoutSegmentation
{
    public class WorkoutSegment
    {
        /// <summary>
        /// Incline is read as a percent grade, so 5 over 200 meters gives a 10 meter rise, and a
        /// negative incline gives a drop.
        /// </summary>
        public double ElevationChange => (Incline / 100) * Meters;
        public double Incline { get; private set; }
        public double Meters { get; private set; }
        public double Mps { get; private set; }
        public double RelativeResistance { get; private set; }
        public double Seconds { get; private set; }
        public double Spm { get; private set; }
        /// <summary>
        /// The heart rate the workout's estimated-bpm controls plan for this segment; 0 where none is planned.
        /// </summary>
        public double EstimatedBpm { get; internal set; }

        private WorkoutSegment(double incline, double mps, double meters, double relativeResistance, double seconds, double spm)
        {
            Incline = incline;
            Mps = mps;
            Meters = meters;
            RelativeResistance = relativeResistance;
            Seconds = seconds;
            Spm = spm;
        }

        public static WorkoutSegment FromMeters(double incline, double relativeResistance, double mps, double meters, double spm)
        {
            mps = MathUtils.Clamp(mps, 0, double.MaxValue);
            meters = MathUtils.Clamp(meters, 0, double.MaxValue);
            // A segment with zero speed gets zero seconds instead of a division by zero.
            var seconds = mps.Equals(0) ? 0 : meters / mps;
            spm = MathUtils.Clamp(spm, 0, double.MaxValue);
            return new WorkoutSegment(incline, mps, meters, relativeResistance, seconds, spm);
        }

        public static WorkoutSegment FromSeconds(double incline, double relativeResistance, double mps, double seconds, double spm)
        {
            mps = MathUtils.Clamp(mps, 0, double.MaxValue);
            seconds = MathUtils.Clamp(seconds, 0, double.MaxValue);
            // For example, 2.5 mps for 60 seconds gives 150 meters.
            var meters = mps * seconds;
            spm = MathUtils.Clamp(spm, 0, double.MaxValue);
            return new WorkoutSegment(incline, mps, meters, relativeResistance, seconds, spm);
        }

        public override string ToString() => string.Format("[WorkoutSegment: Meters={0:0.0#####}, Mps={1:0.0#####}, Seconds={2:0.0#####}, RelRes={3:0.0#####}, Incline={4:0.0#####}, ElevChange={5:0.0#####}]", Meters, Mps, Seconds, RelativeResistance, Incline, ElevationChange);

        /// <summary>
        /// atValueDifference is meters or seconds, depending on which factory is bound.
        /// </summary>
        public delegate WorkoutSegment Builder(double incline, double relativeResistance, double mps, double atValueDifference, double spm);
    }
}
