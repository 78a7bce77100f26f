/*
 * Estimates calories, distance, time and elevation for a workout on a given machine. Factory
 * builds an estimator from the console's reported limits or from fixed defaults. Estimate first
 * checks an estimation cache keyed by Version, workout id, console part number and user weight. On
 * a miss it bounds the workout's controls to the machine limits, converts incline and resistance
 * controls, splits them into segments and sums per-segment estimates into a Stats object, which it
 * then caches. The aerobic watts table field is set at the start of each Estimate and read by the
 * later steps, so those steps depend on that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using fenreVio.Mathematics;
using MoreLinq;
using Newtonsoft.Json;
using Shire.Core.Api.FenreVio.DataObjects;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Units;
using Shire.Core.Util.WorkoutSegmentation;
using Pelrenia.Core.Util;
using Pelrenia.Core.Util.Calories;
using UnitConversion;
using Pelrenia.Core;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.Util
{
    /// <summary>
    /// Provides calorie and distance estimation,
    /// which we calculate as the workout runs.
    /// </summary>
    public class WorkoutEstimator : IWorkoutEstimator
    {
        private readonly ConsoleType type;
        private readonly double userKgs;
        private readonly double userHeightMeters;
        private readonly double maxMps;
        private readonly double maxIncline;
        private readonly double minIncline;
        private readonly double maxResistance;
        private readonly double maxWeightKg;
        private readonly int minGear;
        private readonly int maxGear;
        private readonly bool provideElevationProfile;
        private readonly IWorkoutEstimationCache cache;

        // increment this if we change how we're doing estimation. Will cause old cached entries to be ignored.
        public const int Version = 4;

        /// <summary>
        /// The console's part number, or 0 without console info; it is both part of the cache key
        /// and the key into the AerobicWatts tables.
        /// </summary>
        private int ConsolePartNumber => Console?.ConsoleInfo?.PartNumber ?? 0;
        private int ConsoleIdentifier => ConsolePartNumber;
        /// <summary>
        /// Caching needs both a cache and a positive part number, so estimators made without
        /// console info never read or write the cache.
        /// </summary>
        private bool CacheAvailable
        {
            get { return cache != null && ConsoleIdentifier > 0; }
        }


        /// <summary>
        /// Uses the console's flag when console info exists. Otherwise incline counts as settable
        /// only when the limits form a non-empty range, e.g. true for the default -5 to 20.
        /// </summary>
        private bool CanSetIncline => Console?.ConsoleInfo?.CanSetIncline ?? maxIncline > minIncline;

        /// <summary>
        /// These are the incline limits passed to BoundedControls. On an aerobic machine that can't
        /// set incline, the extreme double values are passed, so no finite incline range applies.
        /// </summary>
        private double ControlsMaxIncline
        {
            get
            {
                if (!CanSetIncline && type.IsAerobicMachine())
                    return double.MaxValue;
                else
                    return maxIncline;
            }
        }

        private double ControlsMinIncline
        {
            get
            {
                if (!CanSetIncline && type.IsAerobicMachine())
                    return double.MinValue;
                else
                    return minIncline;
            }
        }

        public FenreVioProConsole Console { get; private set; }

        protected WorkoutEstimator(ConsoleType type = ConsoleType.Treadmill, double userKgs = 83.91, double userHeightMeters = 1.778, double maxMps = 5.36447, double maxIncline = 20.0, double minIncline = -5.0, double maxResistance = 26, int minGear  = 1, int maxGear = 26, double maxWeightKg = 136.078, bool provideElevationProfile = false, IWorkoutEstimationCache cache = null, FenreVioProConsole console = null)
        {
            this.type = type;
            // Weight is clamped using the maxWeightKg argument, so with the defaults a 0 kg input
            // becomes 1 kg and 150 kg becomes 136.078 kg.
            this.userKgs = userKgs.Clamp(1.0, maxWeightKg);
            this.userHeightMeters = userHeightMeters;
            this.maxMps = maxMps;
            this.maxIncline = maxIncline;
            this.minIncline = minIncline;
            this.maxResistance = maxResistance;
            this.minGear = minGear;
            this.maxGear = maxGear;
            this.provideElevationProfile = provideElevationProfile;
            Console = console;
            
            // With no cache passed, one is resolved from the MvvmCross container. If that fails,
            // only an error is logged, cache stays null and CacheAvailable is false.
            if (cache == null)
            {
                IWorkoutEstimationCache resolution;
                if (MvvmCross.Platform.Mvx.TryResolve(out resolution))
                    this.cache = resolution;
                else
                    Log.Error("Workout", "Could not resolve IWorkoutEstimationCache");
            }
            else
                this.cache = cache;
        }

        /// <summary>
        /// A missing weight falls back to 83.91 kg, a missing height to 1.778 m and a missing
        /// console to a treadmill. With console info, the machine's own limits are used, its max
        /// speed is converted from kph to m/s, and a non-positive max weight is replaced by 136.078
        /// kg. Without console info, fixed limits are used and isMetric only picks the max speed
        /// passed in, 5.55555 or 5.36447.
        /// </summary>
        public static WorkoutEstimator Factory(FenreVioProConsole console, double? userWeight, double? userHeightMeters, bool provideElevationProfile = false, bool isMetric = false, IWorkoutEstimationCache cache = null)
        {
            var type = console?.ConsoleInfo?.MachineType ?? ConsoleType.Treadmill;
            var weight = userWeight ?? 83.91;
            var height = userHeightMeters ?? 1.778;
            var defaultSpeedMph = isMetric ? 5.55555 : 5.36447;
            
            if (console?.ConsoleInfo != null)
            {
                var consoleInfo = console.ConsoleInfo;
                var maxMps = UnitUtil.EnsureMps(SpeedUnit.Kph, consoleInfo.MaxKph);
                var maxWeight = consoleInfo.MaxWeight > 0 ? consoleInfo.MaxWeight : 136.078;
                return new WorkoutEstimator(
                    type,
                    weight,
                    height,
                    maxMps,
                    consoleInfo.MaxIncline,
                    consoleInfo.MinIncline,
                    consoleInfo.MaxResistanceLevel,
                    consoleInfo.MinGear,
                    consoleInfo.MaxGear,
                    maxWeight,
                    provideElevationProfile,
                    cache,
                    console);
            }
            else
            {
                return new WorkoutEstimator(type, weight, height, defaultSpeedMph, 20.0, -5.0, 26, 1, 26, 136.078, provideElevationProfile, cache, console);
            }
        }

        /// <summary>
        /// finds the last control of controlType that occurs before "at" in controls.
        /// If none is found, returns 0.0
        /// </summary>
        /// <param name="controls"></param>
        /// <param name="at"></param>
        /// <param name="controlType"></param>
        /// <returns></returns>
        public static double PreviousOrDefaultControl(List<Workout.Control> controls, double at, Workout.Control.ControlType controlType)
        {
            // Only controls strictly before at count. The match is the last one in list order,
            // which is the latest only if the list is ordered by At.
            return controls.LastOrDefault(x => x.At < at && x.Type == controlType)?.Value ?? 0.0;
        }

        /// <summary>
        /// Uses production machine metrics (min, max speed, incline/resistance) to estimate calories and elevation gain for this given machine.
        /// </summary>
        public async Task<Stats> Estimate(Workout workout, double? constantMps = null, bool useCache = true)
        {
            var workoutHasId = !string.IsNullOrWhiteSpace(workout?.Id);
            // A cached result is returned as is, so the table setup and conversions below are
            // skipped for it. Workouts without an id are never cached.
            if (useCache && CacheAvailable && workoutHasId)
            {
                var cachedEstimate = await cache.GetEstimate(Version, workout.Id, ConsoleIdentifier, userKgs).ConfigureAwait(false);
                if (cachedEstimate != null)
                    return cachedEstimate;
            }

            // Must run before the conversions and segment estimates below, which read the table it
            // sets.
            SetAerobicWattsTableIfNeeded(constantMps);

            var controls = workout.BoundedControls(maxMps, ControlsMaxIncline, ControlsMinIncline, maxResistance, minGear, maxGear, constantMps);
            // If the controls can't be bounded, null is returned and nothing is cached.
            if (controls == null)
                return null;

            HandleAerobicConversionsIfNeeded(ref controls, workout.TargetValue);

            var segments = WorkoutSegmentationUtil.SegmentWorkout(controls, workout.Target, constantMps ?? 0.0, workout.TargetValue);

            var stats = EstimateSegments(workout, segments, workout.Target);

            if (useCache && CacheAvailable && workoutHasId)
                cache.AddEstimate(Version, workout.Id, ConsoleIdentifier, userKgs, stats);

            return stats;
        }

        // hack to get Watt lookup table if it's a constant Speed and an aerobic machine
        AerobicWatts.Table? aerobicWattsTable;
        /// <summary>
        /// Example: a constant speed converting to 6.05 mph uses a 6.0 mph table for the console's
        /// part number (gap 0.05). At 6.2 mph the table is not used and only a trace is logged.
        /// </summary>
        private void SetAerobicWattsTableIfNeeded(double? constantMps)
        {
            // console may change, or be null, so clear any cached table
            aerobicWattsTable = null;
            // The table only applies to aerobic machines estimated at a constant speed; otherwise
            // none is used.
            if (!type.IsAerobicMachine() || !constantMps.HasValue)
                return;

            AerobicWatts.Table table;
            if (AerobicWatts.Tables.TryGetValue(ConsolePartNumber, out table))
            {
                if (Math.Abs(UnitUtil.EnsureMph(SpeedUnit.Mps, constantMps.Value) - table.SpeedMph) < 0.1)
                    aerobicWattsTable = table;
                else
                    Log.Trace("Workout", $"Estimating workout at {constantMps} mph but AerobicWatts table is for {table.SpeedMph} mph, will estimate without lookup.");
            }
        }

        /// <summary>
        /// Rowers, and aerobic machines with a watts table set for this estimate, get incline
        /// controls turned into resistance and then into relative resistance against the console
        /// info. Every other case turns relative resistance into absolute resistance and then
        /// resistance into incline using maxResistance. The caller's list is replaced through ref.
        /// </summary>
        private void HandleAerobicConversionsIfNeeded(ref List<Workout.Control> controls, double targetValue)
        {
            if (type.IsAerobicMachine() && (type.IsRower() || (aerobicWattsTable != null)))
                controls = controls.ConvertInclineControlsToResistanceIfNecessary(Console, targetValue).ConvertResistanceControlsToRelativeResistance(Console?.ConsoleInfo);
            else
                controls = controls.ConvertRelativeResistanceToResistance(Console?.ConsoleInfo).ConvertResistanceControlsToIncline(maxResistance, double.MinValue, double.MaxValue);
        }

        /// <summary>
        /// Non-rower estimation sums each segment's calories, meters, seconds and speed. Elevation
        /// is counted only when incline can be set, and with provideElevationProfile one profile
        /// point is added after each segment.
        /// </summary>
        private Stats EstimateSegments(Workout workout, IList<WorkoutSegment> segments, Workout.TargetType target)
        {
            // don't differentiate between bike and treadmill; at this point, they're both speed + incline
            var consoleType = type;

            // rowers only use the rower estimation for rower workouts, otherwise they're treated as a treadmill
            if (consoleType.IsRower())
            {
                if (workout.Type == Workout.WorkoutType.Rower || workout.Type.IsRowWorkout())
                    return EstimateRowerSegments(segments);
                consoleType = ConsoleType.Treadmill;
            }

            var stats = new Stats();
            foreach (var segment in segments)
            {
                var calorieChange = WorkoutSegmentationUtil.EstimateCalories(segment, consoleType, userKgs, userHeightMeters, aerobicWattsTable);
                var elevationChange = CanSetIncline ? segment.ElevationChange : 0.0;
                stats.AddChanges(elevationChange, calorieChange, segment.Meters, segment.Seconds, segment.Mps);
                if (provideElevationProfile)
                    stats.AddElevationProfile(target);
            }

            return stats;
        }

        /// <summary>
        /// Uses only height, relative resistance, strokes per minute and seconds from each segment.
        /// Elevation totals stay at zero, and ConstantMps keeps its initial -1.
        /// </summary>
        private Stats EstimateRowerSegments(IList<WorkoutSegment> segments)
        {
            var stats = new Stats();
            segments.ForEach(segment =>
            {
                stats.AddRowerChange(userHeightMeters, segment.RelativeResistance, segment.Spm, segment.Seconds);
            });
            return stats;
        }

        /// <summary>
        /// Totals accumulated segment by segment; EstimateSegments and EstimateRowerSegments each
        /// start from a new instance.
        /// </summary>
        public class Stats
        {
            const double UninitializedConstantMps = -1;

            public double Seconds { get; set; }
            public double Calories { get; set; }
            public double Meters { get; set; }
            public double ElevationMetersGained { get; set; }
            public double ElevationMetersLost { get; set; }
            /// <summary>
            /// -1 means no counted segment has been seen yet, a number means every counted segment
            /// had that speed, and null means the speeds differed.
            /// </summary>
            public double? ConstantMps { get; set; } = UninitializedConstantMps;
            [JsonIgnore]
            public double ElevationMetersNet => ElevationMetersGained + ElevationMetersLost;

            public List<Tuple<double, double>> PredictedElevationProfile { get; set; } = new List<Tuple<double, double>>();

            public void AddChanges(double elevationMetersChange, double calorieChange, double distanceChange, double secondsChange, double mps)
            {
                // A zero change goes to the lost total, which leaves both totals unchanged.
                if (elevationMetersChange <= 0)
                    ElevationMetersLost += elevationMetersChange;
                else
                    ElevationMetersGained += elevationMetersChange;

                Calories += calorieChange;
                Meters += distanceChange;
                Seconds += secondsChange;

                // Only segments that add calories, distance or time take part. E.g. speeds 3.0
                // then 3.0 keep ConstantMps at 3.0, a later 2.5 sets it to null, and once null it
                // stays null.
                if (ConstantMps.HasValue
                    && (calorieChange > 0.0
                    || distanceChange > 0.0
                    || secondsChange > 0.0)
                    )
                {
                    if (Math.Abs(ConstantMps.Value - UninitializedConstantMps) < double.Epsilon)
                        ConstantMps = mps;
                    else if (Math.Abs(ConstantMps.Value - mps) > double.Epsilon)
                        ConstantMps = null;
                }
            }

            public void AddRowerChange(double height, double resistance, double spm, double seconds)
            {
                Seconds += seconds;
                Calories += CalorieFormulas.Rower(height, seconds, spm, resistance);
                Meters += RowerEstimator.CalculateEstimatedDistance(spm, seconds, height);
            }

            /// <summary>
            /// The x value is the running total for the workout's target, so the points trace net
            /// elevation against meters, calories or seconds. Any other target adds no point.
            /// </summary>
            public void AddElevationProfile(Workout.TargetType targetType)
            {
                double x = 0.0;
                switch (targetType)
                {
                    case Workout.TargetType.Meters:
                        x = Meters;
                        break;
                    case Workout.TargetType.Calories:
                        x = Calories;
                        break;
                    case Workout.TargetType.Seconds:
                        x = Seconds;
                        break;
                    default:
                        return;
                }

                PredictedElevationProfile.Add(new Tuple<double, double>(x, ElevationMetersNet));
            }
        }
    }
}
