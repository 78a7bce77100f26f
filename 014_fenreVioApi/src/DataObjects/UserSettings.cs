/*
 * Holds a user's unit system, recommended workout time and a set of optional notification and
 * workout toggles. IsMetric is a JSON-ignored view over UnitSystem, so only the string reaches the
 * wire.
 */
using System;
using Polly;
using Akavache;
using System.Reactive.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using fenreVio.Api.Util;

namespace fenreVio.Api.DataObjects
{
    public class UserSettings : WebDataObject
    {
        [JsonIgnore]
        public bool IsMetric
        {
            get
            {
                // This is an exact, case-sensitive match, so "Metric" reads as false. UnitSystem
                // must be non-null before this is read, because Equals is called on it.
                return this.UnitSystem.Equals("metric");
            }
            set
            {
                // False writes "standard", so once this setter runs any earlier unit string is
                // replaced.
                this.UnitSystem = value ? "metric" : "standard";
            }
        }

        /// <summary>
        /// Converted by TimeSpanConverter rather than Json.NET's default TimeSpan handling.
        /// </summary>
        [JsonConverter(typeof(TimeSpanConverter))]
        public TimeSpan RecommendWorkoutTime { get; set; }

        public string UnitSystem { get; set; }

        /// <summary>
        /// Each toggle is nullable, so an unset value stays distinct from false.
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

        public bool? ShareAutomatically { get; set; }

        public bool? PrivateProfile { get; set; }

        public bool? ApproveFollowers { get; set; }

        public bool? WearWhileUsingOutsideApp { get; set; }

        public bool? WearWhileUsingEquipment { get; set; }

        public bool? CalculateStepsForCycle { get; set; }

        public bool? SendTrainingNotifications { get; set; }

        public bool? UseVoiceInstructions { get; set; }

        public bool? UseMovementCountdown { get; set; }

        public bool? UseInWorkoutMessages { get; set; }

        public bool? RemindToSync { get; set; }
    }
}
