/*
 * Turns a workout's timed speed, incline and resistance controls into chart points and axis
 * ranges, then asks a WorkoutEstimator for predicted distance, net elevation gain and an elevation
 * profile. ProcessControls or ProcessControlsForTarget is the entry point. The Get*Data methods
 * filter and bound each control type and set its axis minimum and maximum. ClearData then empties
 * the point lists, and a per-second loop lets each Update*Data method move its own index and
 * next-change cursor to emit points. The lists and bounds hold data only after a process call has
 * run, and Dispose clears and drops them along with the workout and console.
 */
using fenreVio.Api.DataObjects;
using System.Collections.Generic;
using System;
using System.Linq;
using Shire.Core.FitPro.Console;
using Shire.Core.Util.Units;
using Shire.Core.Util;
using System.Threading.Tasks;
using UnitConversion;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.Services.Charts
{
    public class ChartDataProcessor : IDisposable
    {
        /// <summary>
        /// Step sizes for the axis bounds: speed bounds are multiples of 5, and incline and
        /// resistance bounds are multiples of 2.
        /// </summary>
        private const int RoundSpeedTo = 5;
        private const int RoundInclineTo = 2;
        private const int RoundResistanceTo = 2;

        private Workout workout;
        private bool isMetric;
        private FenreVioProConsole console;

        private readonly double? userHeightMeters;
        private readonly double? userKg;

        public float SpeedMinimum { get; protected set; }

        public float SpeedMaximum { get; protected set; }

        public float InclineMinimum { get; protected set; }

        public float InclineMaximum { get; protected set; }

        public float ResistanceMinimum { get; protected set; }

        public float ResistanceMaximum { get; protected set; }

        public double PredictedElevationGain { get; protected set; }

        public double PredictedDistance { get; protected set; }

        /// <summary>
        /// Each point is (second, value), with seconds starting at 1, and there is a point only at
        /// seconds where a new control starts.
        /// </summary>
        public List<Tuple<double, double>> SpeedData { get; protected set; }

        public List<Tuple<double, double>> InclineData { get; protected set; }

        public List<Tuple<double, double>> ResistanceData { get; protected set; }

        /// <summary>
        /// Stays null until the first process call, because the constructor does not create it.
        /// </summary>
        public List<Tuple<double, double>> PredictedElevationProfile { get; protected set; }

        public ChartDataProcessor(Workout workout, bool isMetric, FenreVioProConsole console, double? userKg, double userHeightMeters)
        {
            this.workout = workout;
            this.isMetric = isMetric;

            SpeedData = new List<Tuple<double, double>>();
            InclineData = new List<Tuple<double, double>>();
            ResistanceData = new List<Tuple<double, double>>();

            this.console = console;
            this.userKg = userKg;
			this.userHeightMeters = userHeightMeters;
        }

        /// <summary>
        /// Empties and releases the lists and drops the workout and console, so a later process
        /// call would hit the null workout.
        /// </summary>
        public virtual void Dispose()
        {
            SpeedData?.Clear();
            InclineData?.Clear();
            ResistanceData?.Clear();

            PredictedElevationProfile?.Clear();

            SpeedData = null;
            InclineData = null;
            ResistanceData = null;
            PredictedElevationProfile = null;
            workout = null;

            console = null;
        }

        public async Task ProcessControls()
        {
            await ProcessControlsForTarget(workout.TargetValue);
        }

        /// <summary>
        /// The target passed here only limits how many seconds are plotted; the predictions still
        /// come from the whole workout.
        /// </summary>
        public async Task ProcessControlsForTarget(double targetValue)
        {
            List<Workout.Control> speedData = GetSpeedData();
            List<Workout.Control> inclineData = GetInclineData();
            List<Workout.Control> resistanceData = GetResistanceData();

            // Emptying the lists here lets a second process call start afresh instead of appending
            // to the earlier points.
            ClearData();

            int speedAt = 0, speedIndex = 0, inclineAt = 0, inclineIndex = 0, resistanceAt = 0, resistanceIndex = 0;
            // A partial second counts as a whole step, so a target of 90.2 runs seconds 1 to 91; a
            // target of zero or less emits no points.
            var target1Sec = (long)Math.Ceiling(targetValue);
            for (long i = 1; i <= target1Sec; i++)
            {
                UpdateSpeedData(i, ref speedData, ref speedAt, ref speedIndex);
                UpdateInclineData(i, ref inclineData, ref inclineAt, ref inclineIndex);
                UpdateResistanceData(i, ref resistanceData, ref resistanceAt, ref resistanceIndex);
            }

            // Replaces PredictedElevationProfile and the predicted totals with the estimator's
            // results for the workout.
            await ProcessPredictions();
        }

        private void ClearData()
        {
            SpeedData?.Clear();
            InclineData?.Clear();
            ResistanceData?.Clear();
        }

        private async Task ProcessPredictions()
        {
            var estimator = WorkoutEstimator.Factory(console, userKg, userHeightMeters);
            var stats = await estimator.Estimate(workout);

            PredictedElevationGain = stats.ElevationMetersNet;
            PredictedDistance = stats.Meters;
            PredictedElevationProfile = stats.PredictedElevationProfile;
        }

        /// <summary>
        /// Emits at most one point per call, on the second its next control begins, then moves past
        /// every control whose At is at or before that second, so of several controls due by the
        /// same second only the first is plotted. speedAt starts at 0, so the first control of a
        /// non-empty list is plotted at second 1 whatever its At. Example: (At 0, 3) and (At 60, 5)
        /// give (1, 3), nothing for seconds 2 to 59, then (60, 5), after which speedAt is -1 and
        /// every later call returns at once.
        /// </summary>
        private void UpdateSpeedData(long i, ref List<Workout.Control> speedData, ref int speedAt, ref int speedIndex)
        {
            if (speedAt > i || speedAt == -1)
                return;

            if (speedIndex < speedData.Count)
            {
                float speed = (float)speedData[speedIndex].Value;
                SpeedData.Add(new Tuple<double, double>(i, speed));
            }
            while (true)
            {
                speedIndex++;
                speedAt = speedIndex >= speedData.Count ? -1 : (int)speedData[speedIndex].At;
                if (speedAt == -1 || speedAt > i)
                    break;
            }
        }

        /// <summary>
        /// Same cursor walk as UpdateSpeedData; an empty list adds nothing and sets the cursor to
        /// -1 on the first call.
        /// </summary>
        private void UpdateInclineData(long i, ref List<Workout.Control> inclineData, ref int inclineAt, ref int inclineIndex)
        {
            if (inclineAt > i || inclineAt == -1)
                return;

            if (inclineIndex < inclineData.Count)
            {
                float incline = (float)inclineData[inclineIndex].Value;
                // Points hold the incline divided by 100, so 6 becomes 0.06, while InclineMinimum
                // and InclineMaximum are computed from the raw values.
                InclineData.Add(new Tuple<double, double>(i, incline / 100f));
            }

            while (true)
            {
                inclineIndex++;
                inclineAt = inclineIndex >= inclineData.Count ? -1 : (int)inclineData[inclineIndex].At;
                if (inclineAt > i || inclineAt == -1)
                    break;
            }
        }

        /// <summary>
        /// Same walk as UpdateSpeedData, over whichever control type GetResistanceData picked.
        /// </summary>
        private void UpdateResistanceData(long i, ref List<Workout.Control> resistanceData, ref int resistanceAt, ref int resistanceIndex)
        {
            if (resistanceAt > i || resistanceAt == -1)
                return;

            if (resistanceIndex < resistanceData.Count)
            {
                float resistance = (float)resistanceData[resistanceIndex].Value;
                ResistanceData.Add(new Tuple<double, double>(i, resistance));
            }

            while (true)
            {
                resistanceIndex++;
                resistanceAt = resistanceIndex >= resistanceData.Count ? -1 : (int)resistanceData[resistanceIndex].At;
                if (resistanceAt == -1 || resistanceAt > i)
                    break;
            }
        }

        private List<Workout.Control> GetSpeedData()
        {
            // The console's kph limits are converted to m/s before bounding, to match the Mps
            // controls; the projection rebuilds each control with the new Value and keeps its At,
            // Type and OverriddenByUser.
            var speedData = workout.Controls.Where(x => x.Type == Workout.Control.ControlType.Mps).ToList();
            if (console?.ConsoleInfo != null)
                speedData = speedData.BoundDataWithoutModification(c => c.Value, (c, v) => new Workout.Control { At = c.At, Type = c.Type, OverriddenByUser = c.OverriddenByUser, Value = v },
                    UnitUtil.EnsureMps(SpeedUnit.Kph, console.ConsoleInfo.MinKph), UnitUtil.EnsureMps(SpeedUnit.Kph, console.ConsoleInfo.MaxKph)).ToList();

            float minSpeed = 0, maxSpeed = 0;
            // With no speed control the range stays 0 to 0 and is widened below to 0 to 5.
            if (speedData.Count > 0)
            {
				minSpeed = (float)Math.Floor(speedData.Min(arg => arg.Value));
                maxSpeed = (float)Math.Ceiling(speedData.Max(arg => arg.Value));
            }

            // Example: values 3.2 to 11.7 m/s floor and ceil to 3 and 12, then round down and up to 0 and 15.
            SpeedMinimum = (float)(Math.Floor(minSpeed / RoundSpeedTo) * RoundSpeedTo);
            SpeedMaximum = (float)(Math.Ceiling(maxSpeed / RoundSpeedTo) * RoundSpeedTo);

            // Equal bounds widen by one step; for example, every control at 5 m/s gives 5 and 5,
            // which become 5 to 10.
            if (MathNet.Numerics.Precision.AlmostEqual(SpeedMaximum, SpeedMinimum))
                SpeedMaximum += RoundSpeedTo;

            return speedData;
        }

        private List<Workout.Control> GetInclineData()
        {
            var inclineData = workout.Controls.Where(x => x.Type == Workout.Control.ControlType.Incline).ToList();
            if (console?.ConsoleInfo != null)
                inclineData = inclineData.BoundDataWithoutModification(c => c.Value, (c, v) => new Workout.Control { At = c.At, Type = c.Type, OverriddenByUser = c.OverriddenByUser, Value = v },
                    console.ConsoleInfo.MinIncline, console.ConsoleInfo.MaxIncline).ToList();

            float minIncline = 0, maxIncline = 0;
            // Unlike resistance, a single incline control is enough to set the range.
            if (inclineData.Count > 0)
            {
				minIncline = (float)Math.Floor(inclineData.Min(arg => arg.Value));
                maxIncline = (float)Math.Ceiling(inclineData.Max(arg => arg.Value));
            }

            // Bounds snap to the nearest even value, and a bound that lands exactly on the data
            // gets one more step of room: values 0 to 10 give -2 to 12, while -3 to 7 snap to -4
            // and 8 and stay there. With no controls both bounds are 0 and become -2 to 2.
            InclineMinimum = RoundToMultipleOf(minIncline, RoundInclineTo);
            InclineMaximum = RoundToMultipleOf(maxIncline, RoundInclineTo);

            if (MathNet.Numerics.Precision.AlmostEqual(InclineMinimum, minIncline))
                InclineMinimum -= RoundInclineTo;

            if (MathNet.Numerics.Precision.AlmostEqual(InclineMaximum, maxIncline))
                InclineMaximum += RoundInclineTo;

            // If both snapped bounds still coincide, as when all values are 1 and both snap to 2,
            // the top moves up one step to 4.
            if (MathNet.Numerics.Precision.AlmostEqual(InclineMinimum, InclineMaximum))
                InclineMaximum += RoundInclineTo;

            return inclineData;
        }

        private List<Workout.Control> GetResistanceData()
        {
            // Falls back from Resistance to AscentResistance and then to Gear, taking the first
            // type that has any control; if none has one, the list is empty.
            var resistanceControlType = Workout.Control.ControlType.Resistance;

            if (!workout.Controls.Any(c => c.Type == resistanceControlType))
            {
                if (workout.Controls.Any(c => c.Type == Workout.Control.ControlType.AscentResistance))
                    resistanceControlType = Workout.Control.ControlType.AscentResistance;
            }

            if (!workout.Controls.Any(c => c.Type == resistanceControlType))
            {
                if (workout.Controls.Any(c => c.Type == Workout.Control.ControlType.Gear))
                    resistanceControlType = Workout.Control.ControlType.Gear;
            }

            var resistanceData = workout.Controls.Where(x => x.Type == resistanceControlType).ToList();

            if (console?.ConsoleInfo != null)
            {
                double min = console.ConsoleInfo.MinResistanceLevel;
                double max = console.ConsoleInfo.MaxResistanceLevel;

                // Limits follow the console's abilities, not the chosen control type: gear limits
                // apply only when the console can set gear but not resistance.
                if (!console.ConsoleInfo.CanSetResistance && console.ConsoleInfo.CanSetGear)
                {
                    min = console.ConsoleInfo.MinGear;
                    max = console.ConsoleInfo.MaxGear;
                }

                resistanceData = resistanceData.BoundDataWithoutModification(c => c.Value, (c, v) => new Workout.Control { At = c.At, Type = c.Type, OverriddenByUser = c.OverriddenByUser, Value = v },
                    min, max).ToList();
            }

            float minResistance = 0, maxResistance = 0;
            // With fewer than two controls the range stays 0 and becomes 0 to 2 after the check
            // below; values 2 to 15 give 2 to 16.
            if (resistanceData.Count > 1)
            {
				minResistance = (float)Math.Floor(resistanceData.Min(arg => arg.Value));
                maxResistance = (float)Math.Ceiling(resistanceData.Max(arg => arg.Value));
            }

            ResistanceMinimum = RoundToMultipleOf(minResistance, RoundResistanceTo);
            ResistanceMaximum = RoundToMultipleOf(maxResistance, RoundResistanceTo);

            if (MathNet.Numerics.Precision.AlmostEqual(ResistanceMaximum, ResistanceMinimum))
                ResistanceMaximum += RoundResistanceTo;

            return resistanceData;
        }

        /// <summary>
        /// Divides by the multiple, rounds halves away from zero and multiplies back, so with 2 the
        /// value 7 becomes 8, 5 becomes 6 and -3 becomes -4; callers store the long result as a
        /// float.
        /// </summary>
        private long RoundToMultipleOf(float value, long multiple)
        {
            float valueNow = value / multiple;
            valueNow = (float)Math.Round(valueNow, MidpointRounding.AwayFromZero);
            return multiple * (long)valueNow;
        }
    }
}
