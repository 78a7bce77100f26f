/*
 * Wraps one workout as a tappable preview cell. Display text comes straight from the workout,
 * while Calories and Time stay zero until LoadWorkoutData fills them from an estimate. Tapping
 * invokes the callback given to the constructor with the workout's id, which is how
 * CategoryPreviewModel routes selection to its navigation.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Newtonsoft.Json;
using Shire.Core.Util;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Util;
using WorkoutEstimator = Shire.Core.Util.WorkoutEstimator;

namespace Wolf.Core.Models
{
    public class CategoryWorkoutModel
    {
        readonly Workout workout;
        public readonly ICommand SelectedCommand;

        public string WorkoutId 
        { 
            get { return workout.Id; } 
        }

        public string ImageUrl
        {
            get
            {
                // An empty or missing image URI falls back to a fixed banner image.
                if (!string.IsNullOrEmpty(workout?.ImageUri))
                    return workout.ImageUri;

                return "https://assets.example/misc/video-banner.png";
            }
        }

        public string Title 
        {
            get { return workout?.Title; }
        }

        public float Rating 
        {
            get { return (float)workout.Ratings.Average; }
        }

        /// <summary>
        /// Shows the rating count in parentheses; for example, 12 ratings give "(12)".
        /// </summary>
        public string RatingLabel 
        {
            get { return $"({workout.Ratings.Count})"; }
        }

        public string CalorieUnit => AppStrings.queue_item_calories;

        public INC<double> Calories = new NC<double>();
        public INC<double> Time = new NC<double>();
        public Workout.TargetType Genre
        {
            get { return workout.Target; }
        }

        public string TargetTypeString
        {
            // An empty PrimaryLabel counts as absent. The label then falls back to a name derived
            // from the target type; for example, a Seconds target gives the time workout name.
            get { return (string.IsNullOrEmpty(workout?.PrimaryLabel) ? null : workout?.PrimaryLabel) ?? TargetTypeFromGenre(); }
        }

        public CategoryWorkoutModel(Workout workout, Action<string> showWorkout)
        {
            this.workout = workout;
            // A null callback makes the command do nothing.
            SelectedCommand = new MvxCommand(() => showWorkout?.Invoke(workout.Id));
        }

        string TargetTypeFromGenre()
        {
            switch (Genre)
            {
                case Workout.TargetType.Calories: return AppStrings.workout_type_calorie;
                case Workout.TargetType.Meters: return AppStrings.workout_type_distance;
                case Workout.TargetType.Seconds: return AppStrings.workout_type_time;
                default: return AppStrings.workout;
            }
        }

        /// <summary>
        /// Any exception from the estimate is swallowed and logged, leaving Calories and Time at
        /// their earlier values. Callers looping over many workouts are therefore not interrupted.
        /// </summary>
        public async Task LoadWorkoutData(IPreferenceResolver preferences, bool? isMetric = null, IWorkoutEstimator estimator = null)
        {
            try
            {
                var stats = await workout.EstimateWorkoutStats(preferences, isMetric, estimator);
                Calories.Value = stats.Calories;
                Time.Value = stats.Seconds;
            }
            catch
            {
                Log.Trace("Workout", "Unable to load built in workout extra data");
            }
        }
    }
}
