using System;
using Newtonsoft.Json;
using fenreVio.Api.Util;
using Newtonsoft.Json.Converters;

namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// Preferences object for one user, with units, notification toggles, privacy, pairing, workout
    /// options and captions; nullable flags let a field be left unset rather than forced false.
    /// </summary>
    public class UserSettings : WebDataObject
    {
        //Affects: temperature, distance, pace, treadmill speed
        [JsonIgnore]
        public bool IsMetric
        {
            // A null UnitSystem, and any value other than exactly "metric" (including
            // case variants), reads as not metric.
            get{ return string.Equals(UnitSystem, "metric"); }
            // Only ever writes "metric" or "standard", so setting this is the way to normalize
            // UnitSystem.
            set{ UnitSystem = value ? "metric" : "standard"; }
        }

        //Affects: Home screen
        [JsonConverter(typeof(TimeSpanConverter))]
        public TimeSpan RecommendWorkoutTime { get; set; }

        /// <summary>
        /// Serialized value behind IsMetric, which is excluded from JSON, so this string is what is
        /// stored and sent.
        /// </summary>
        public string UnitSystem { get; set; }

        /// <summary>
        /// Notification toggles follow; null means the value was not supplied, which is distinct
        /// from false.
        /// </summary>
        public bool? WorkoutReport { get; set; }

        public bool? DailyActivityReport { get; set; }

        public bool? MonthlyActivityReport { get; set; }

        public bool? NewComment { get; set; }

        public bool? NewAchievement { get; set; }

        public bool? NewFollower { get; set; }

        public bool? DoesMyWorkout { get; set; }

        public bool? LatestNews { get; set; }

        public bool? LatestPrograms { get; set; }

        public bool? LatestPromotions { get; set; }

        //Affects: Sharing page (not used)
        public bool? ShareAutomatically { get; set; }

        //Affects: Friends page
        public bool? PrivateProfile { get; set; }

        //Affects: Friends page (not used)
        public bool? ApproveFollowers { get; set; }

        //Affects: Pair page
        public bool? WearWhileUsingOutsideApp { get; set; }

        //Affects: Pair page
        public bool? WearWhileUsingEquipment { get; set; }

        //Affects: HomePage (not used)
        public bool? CalculateStepsForCycle { get; set; }

        //Affects: HomePage
        public bool? SendTrainingNotifications { get; set; }

        //Affects: Many workout pages
        public bool? UseVoiceInstructions { get; set; }

        //Affects: Many workout pages
        public bool? UseMovementCountdown { get; set; }

        //Affects: Many workout pages
        public bool? UseInWorkoutMessages { get; set; }

        //Affects: Many workout pages
        public bool? RemindToSync { get; set; }

        //Affects: Many workout pages (Velocity)
        public bool? ActivePulse { get; set; }

        //Affects: Hills workouts
        public bool? SmartAdjust { get; set; }

        //Affects: PlayerView or whatever component uses new player full screen captions view
        public string WorkoutCaptionLanguage { get; set; }

        //Affects: PlayerView or whatever component uses new player full screen captions view
        public bool? WorkoutCaptionsEnabled { get; set; }
    }
}
