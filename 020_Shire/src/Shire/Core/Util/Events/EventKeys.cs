/*
 * String constants that name timed analytics events measuring screen and load durations, plus the
 * property names attached to those events.
 */
namespace Shire.Core.Util.Events
{
    /// <summary>
    /// EventService finds stored events by exact string comparison on these keys, so changing a
    /// value changes which pending event FetchEvent and LogAsync find and which name analytics
    /// receives.
    /// </summary>
    public class EventKeys
    {
        public const string AppLaunchTime = "App Launch Time";
        public const string PostAppLaunchTime = "Launch Screen Time";
        public const string DashboardWebviewLoadTime = "Dashboard WebView Screen Time";
        public const string LibraryLoadTime = "Library Screen Time";
        public const string PreWorkoutWebviewLoadTime = "PreWorkout WebView Screen Time";
        public const string PostWorkoutWebviewLoadTime = "PostWorkout WebView Screen Time";
        public const string StartWorkoutToAcceptScreenTime = "Start Workout To Accept Screen Time";
        public const string AcceptScreenToInWorkoutLoadTime = "Accept Screen To Workout Time";

        /// <summary>
        /// Keys for an event's Properties dictionary, kept apart from the time keys that TimedEvent
        /// adds itself when an event ends.
        /// </summary>
        public class PropertyKeys
        {
            public const string Origin = "origin";
            public const string Destination = "destination";
            public const string WithCooldown = "withCoolDown";
            public const string ActivityLogDurationSeconds = "activityLogDurationSeconds";
            public const string ActivityLogId = "activityLogId";
            public const string PreviouslyAcceptedPermissions = "previouslyAcceptedPermissions";
            public const string IsBoltEnabled = "isBoltEnabled";
            public const string IsShakespeareEnabled = "isShakespeareEnabled";
        }
    }
}
