using fenreVio.Api.DataObjects;

namespace Shire.Core.Services
{
    /// <summary>
    /// Whether a workout of a given context has a leaderboard: live classes (live and scheduled live) show the
    /// live leaderboard page when its address is set; the others the native leaderboard of cohorts when its flag
    /// is on. Its data is uploaded when the upload flag is on and the workout has a leaderboard.
    /// </summary>
    public static class LeaderboardFeatureFlagExtensions
    {
        static bool IsLive(Workout.WorkoutContext context) =>
            context == Workout.WorkoutContext.Live || context == Workout.WorkoutContext.ScheduledLive;

        public static bool IsLeaderboardFeatureEnabledForWorkout(this IFeatureFlagManager featureFlagManager, Workout.WorkoutContext context)
        {
            if (featureFlagManager == null)
            {
                return false;
            }
            return IsLive(context)
                ? !string.IsNullOrWhiteSpace(featureFlagManager.GetString(FeatureFlags.LiveLeaderboardWebViewUrl))
                : featureFlagManager.IsFeatureEnabled(FeatureFlags.NativeLeaderboardCohortEnabled);
        }

        public static bool IsLeaderboardDataUploadEnabledForWorkout(this IFeatureFlagManager featureFlagManager, Workout.WorkoutContext context)
        {
            return featureFlagManager != null
                && featureFlagManager.IsFeatureEnabled(FeatureFlags.LeaderboardDataUpload)
                && featureFlagManager.IsLeaderboardFeatureEnabledForWorkout(context);
        }
    }
}
