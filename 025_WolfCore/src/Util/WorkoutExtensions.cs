/*
 * Extension helpers on Workout: mapping its target to a console metric type, estimating stats and
 * distance from user preferences, checking for music track info, and choosing which workout id to
 * load for virtual races. The async methods read unit and console settings from the given
 * preference resolver. The music check and the race lookup catch exceptions, log them and return
 * false or null rather than throwing.
 */
using System.Linq;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Shire.Core.Extensions;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Units;
using Wolf.Core.Services;
using Wolf.Core.Music.Stock;

namespace Wolf.Core.Util
{
    public static class WorkoutExtensions
    {
        public static MetricType ToMetricChangeType(this Workout workout)
        {
            switch (workout.Target)
            {
                case Workout.TargetType.Calories:
                    return MetricType.Calories;
                case Workout.TargetType.Meters:
                    return MetricType.Distance;
                case Workout.TargetType.Seconds:
                    return MetricType.Time;
            }

            // Any target other than calories, meters or seconds falls back to Distance.
            return MetricType.Distance;
        }

        /// <summary>
        /// A caller-supplied isMetric or estimator takes precedence; only missing ones are read
        /// from preferences.
        /// </summary>
        public static async Task<WorkoutEstimator.Stats> EstimateWorkoutStats(this Workout workout, IPreferenceResolver preferences, bool? isMetric = null, IWorkoutEstimator estimator = null)
        {
            isMetric = isMetric ?? await preferences?.IsMetric();

            // The constant pace used for map workouts depends on the unit choice and the console
            // type, so isMetric must be resolved first.
            var mapWorkoutSpeedMps = workout.ConstantMapWorkoutPaceMps(isMetric.Value, preferences.ConsoleType);

            estimator = estimator ?? await preferences.GetEstimator();

            return await estimator.Estimate(workout, mapWorkoutSpeedMps);
        }

        /// <summary>
        /// Returns an estimated distance in meters for a workout of the given length at the
        /// console's typical speed.
        /// </summary>
        public static async Task<double> EstimateWorkoutDistance(this Workout workout, IPreferenceResolver preferences, double timeInSeconds)
        {
            var isMetric = await preferences?.IsMetric();
            var speed = preferences.ConsoleType.EstimateWorkoutSpeed(isMetric);
            // The speed is multiplied by hours, so it is taken as units per hour: 1800 seconds is
            // 0.5 hours, and at 10 per hour that gives 5 kilometers or miles.
            var workoutLengthInHours = timeInSeconds / 60 / 60;
            var distanceInSpecificUnits = workoutLengthInHours * speed;
            // The distance in the preferred unit is converted to meters, so the 5 kilometers above
            // becomes 5000.
            var distanceInMeters = DistanceUnitExtensions.Convert(DistanceUnit.Meter, (isMetric ? DistanceUnit.Kilometer : DistanceUnit.Mile), distanceInSpecificUnits);
            return distanceInMeters;
        }

        /// <summary>
        /// Returns false when the workout has no audio metadata, when no matching tracks are found,
        /// or when loading tracks fails.
        /// </summary>
        public static async Task<bool> WorkoutHasPopMusic(this Workout workout, IBlobCache cache, bool ignoreBlankTracks)
        {
            if (string.IsNullOrWhiteSpace(workout?.Metadata?.Audio))
            {
                return false;
            }

            var hasMusic = false;

            using (var musicInfoService = new WorkoutMusicInfoService(workout, cache))
            {
                try
                {
                    await musicInfoService.LoadMusicTracks();

                    // With ignoreBlankTracks set, music counts only if at least one track has a
                    // non-blank title; otherwise the service's own track-info flag decides.
                    hasMusic = (ignoreBlankTracks ? (musicInfoService.MusicTracks?.Any(t => !string.IsNullOrWhiteSpace(t.Title)) ?? false) : musicInfoService.HasMusicTrackInfo);
                }
                catch (System.Exception ex)
                {
                    Log.Error("Music", "Could not fetch workout music tracks", ex);
                }
            }

            return hasMusic;
        }

        /// <summary>
        /// Non-race workouts, and races without a group id, use their own id; a virtual race in a
        /// group uses the id of the first workout in the group's difficulty order.
        /// </summary>
        public static async Task<string> DetermineWorkoutIdToUse(this Workout workout, IFenrevioApiService fenrevioApi)
        {
            if (workout.Type != Workout.WorkoutType.VirtualRace || string.IsNullOrEmpty(workout.WorkoutGroupId))
            {
                return workout.Id;
            }

            try
            {
                var workoutGroup = await WorkoutGroup.Get(fenrevioApi, workout.WorkoutGroupId, true);
                // First throws if the group has no workouts; that exception is caught below and
                // the method returns null.
                return workoutGroup.WorkoutsOrderedByDifficulty.First().Id;
            }
            catch (System.Exception apiException)
            {
                Log.Error("Api", $"Error fetching workoutGroup: (WorkoutGroup {workout.WorkoutGroupId}) {apiException.Message} {apiException.StackTrace}");

                return null;
            }
        }
    }
}
