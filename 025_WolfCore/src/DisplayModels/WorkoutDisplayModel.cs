/*
 * Turns a workout plus either estimated stats, a recorded activity log or raw calorie, meter and
 * second counts into bindable field values for display in metric or English units. Every
 * constructor first calls InitializeCommonData, which stores the workout and unit choice and fills
 * the title, description, unit labels and workout flags; the constructor then fills Distance,
 * Duration, Elevation and Calories from its own source. Swim workouts show distance in meters
 * whatever isMetric says, while elevation follows isMetric alone. The constructor without a
 * workout labels the entry as a manual workout, shows zero elevation and leaves DistanceType
 * unset.
 */
using fenreVio.Api.DataObjects;
using static fenreVio.Formatters.ValueFormatters;
using MvvmCross.FieldBinding;
using Shire.Core.Util;
using UnitConversion;
using Wolf.Core.Resources;
using _ = Wolf.Core.Resources.AppStrings;

namespace Wolf.Core.DisplayModels
{
    public class WorkoutDisplayModel
    {
        /// <summary>
        /// Builds the display from estimator output; workout may be null, in which case
        /// workout?.Type is null, the swim branch is skipped and distance follows isMetric.
        /// </summary>
        public WorkoutDisplayModel(Workout workout, WorkoutEstimator.Stats estimates, bool isMetric)
        {
            InitializeCommonData(workout, isMetric);

            Estimates = estimates;

            double distance;
            // The distance branch must match the unit label InitializeCommonData picked with the
            // same swim/metric test, or the number and its unit would disagree.
            if (workout?.Type == Workout.WorkoutType.Swim)
            {
                distance = UnitUtil.EnsureMeters(estimates.Meters);
                DistanceType.Value = DistanceDisplayType.Meters;
            }
            else if (isMetric)
            {
                distance = UnitUtil.EnsureKilometers(estimates.Meters);
                DistanceType.Value = DistanceDisplayType.Metric;
            }
            else
            {
                distance = UnitUtil.EnsureMiles(estimates.Meters);
                DistanceType.Value = DistanceDisplayType.English;
            }

            // Elevation stays in meters when metric and is converted to feet otherwise; its label
            // was set to " m" or " ft" by the same isMetric test.
            double elevation = isMetric ? estimates.ElevationMetersGained : UnitUtil.EnsureFeet(estimates.ElevationMetersGained);

            Distance.Value = distance;
            Duration.Value = SecondsFormatter.Format(estimates.Seconds);
            // Elevation and calories are rounded with zero digits before display.
            Elevation.Value = UnitUtil.Round(elevation, 0);
            Calories.Value = UnitUtil.Round(estimates.Calories, 0);
        }

        /// <summary>
        /// Builds the display from a recorded log, so log and log.Summary must be non-null.
        /// </summary>
        public WorkoutDisplayModel(Workout workout, ActivityLog log, bool isMetric)
        {
            InitializeCommonData(workout, isMetric);

            double distance;
            if (workout?.Type == Workout.WorkoutType.Swim)
            {
                distance = UnitUtil.EnsureMeters(log.Summary.TotalMeters);
                DistanceType.Value = DistanceDisplayType.Meters;
            }
            else if (isMetric)
            {
                distance = UnitUtil.EnsureKilometers(log.Summary.TotalMeters);
                DistanceType.Value = DistanceDisplayType.Metric;
            }
            else
            {
                distance = UnitUtil.EnsureMiles(log.Summary.TotalMeters);
                DistanceType.Value = DistanceDisplayType.English;
            }

            // Uses net elevation, gain minus loss, so it can be negative: gain 50 and loss 80
            // gives -30, unlike the estimate constructor, which shows gain only.
            double elevation = isMetric ? log.Summary.TotalElevationGain - log.Summary.TotalElevationLoss : UnitUtil.EnsureFeet(log.Summary.TotalElevationGain - log.Summary.TotalElevationLoss);

            Distance.Value = distance;
            // log.Duration is divided by 1000 before being formatted as seconds, so it is taken to
            // be in milliseconds: 90000 becomes 90 seconds.
            Duration.Value = SecondsFormatter.Format(log.Duration / 1000);
            Elevation.Value = UnitUtil.Round(elevation, 0);
            Calories.Value = UnitUtil.Round(log.Summary.TotalCalories, 0);
        }

        /// <summary>
        /// Null when no workout was given, because InitializeCommonData copies workout?.Id.
        /// </summary>
        public readonly INC<string> Id = new NC<string>();

        public readonly INC<string> Title = new NC<string>();
        public readonly INC<string> Description = new NC<string>();

        public readonly INC<double> Distance = new NC<double>();
        public readonly INC<string> DistanceUnits = new NC<string>();
        public readonly INC<DistanceDisplayType> DistanceType = new NC<DistanceDisplayType>();

        public readonly INC<string> Duration = new NC<string>();

        public readonly INC<double> Elevation = new NC<double>();
        public readonly INC<string> ElevationUnits = new NC<string>();

        public readonly INC<double> Calories = new NC<double>();
        public readonly INC<string> CaloriesUnits = new NC<string>();

        public readonly INC<bool> IsRunWorkout = new NC<bool>();
        public readonly INC<bool> IsDistanceWorkout = new NC<bool>();
        public readonly INC<bool> IsTimeWorkout = new NC<bool>();

        public Workout Workout { get; private set; }

        public WorkoutEstimator.Stats Estimates { get; }

        public bool IsMetric { get; private set; }

        /// <summary>
        /// With no workout there is no swim case, so distance is kilometers or miles by isMetric
        /// only, and DistanceType is not assigned.
        /// </summary>
        public WorkoutDisplayModel(double CalorieCount, double Meters, double Seconds, bool isMetric)
        {
            InitializeCommonData(null, isMetric);

            double distance;
            if (isMetric)
            {
                distance = UnitUtil.EnsureKilometers(Meters);
            }
            else
            {
                distance = UnitUtil.EnsureMiles(Meters);
            }

            Distance.Value = distance;
            Duration.Value = SecondsFormatter.Format(Seconds);
            Elevation.Value = 0;
            Calories.Value = UnitUtil.Round(CalorieCount, 0);
        }

        /// <summary>
        /// Shared by all constructors and must run before they set values, since it fills Workout
        /// and IsMetric and the labels that match the numbers they write.
        /// </summary>
        private void InitializeCommonData(Workout workout, bool isMetric)
        {
            Workout = workout;
            IsMetric = isMetric;

            Id.Value = workout?.Id;

            if (workout != null)
            {
                Title.Value = workout?.Title ?? string.Empty;

                // Targets outside these three cases leave Description unchanged.
                switch (workout.Target)
                {
                    case Workout.TargetType.Meters:
                        Description.Value = AppStrings.workout_type_distance;
                        break;
                    case Workout.TargetType.Seconds:
                        Description.Value = AppStrings.workout_type_time;
                        break;
                    case Workout.TargetType.Calories:
                        Description.Value = AppStrings.workout_type_calorie;
                        break;
                }

                // A geo path with at least one point overrides the target-based description, so a
                // street view distance workout shows the street view text.
                if ((workout.Geo?.Path?.LatLngs?.Count ?? 0) > 0)
                {
                    Description.Value = AppStrings.workout_type_streetview;
                }

                // These flags are set only for a real workout; with a null workout only
                // IsRunWorkout is set, to true, and the other two are left as they were.
                IsRunWorkout.Value = workout.Type == Workout.WorkoutType.Run;
                IsDistanceWorkout.Value = workout.Target == Workout.TargetType.Meters;
                IsTimeWorkout.Value = workout.Target == Workout.TargetType.Seconds;
            }
            else
            {
                Title.Value = AppStrings.calendar_manual_workout_title;
                IsRunWorkout.Value = true;
            }

            if (workout?.Type == Workout.WorkoutType.Swim)
            {
                DistanceUnits.Value = _.m;
            }
            else if (isMetric)
            {
                DistanceUnits.Value = _.queue_item_kilometers;
            }
            else
            {
                DistanceUnits.Value = _.queue_item_miles;
            }

            CaloriesUnits.Value = _.queue_item_calories;

            var elevationUnit = isMetric ? _.m : _.ft;
            // The leading space lets the label follow the number directly, giving for example "
            // ft".
            ElevationUnits.Value = string.Format(" {0}", elevationUnit);
        }

        /// <summary>
        /// Meters is chosen only for swim workouts; Metric and English mean kilometers and miles.
        /// </summary>
        public enum DistanceDisplayType
        {
            Metric,
            English,
            Meters
        }
    }
}
