/*
 * Maps a heart-rate zone number from 1 to 5 onto a widget background color and onto three kinds of
 * in-workout metric key: heart-zone time, workout time in zone, and zone entry. Each mapping is a
 * plain switch. Any number outside 1 to 5 falls back to zone 1's color or to
 * InWorkoutMetric.Unknown.
 */
using fenreVio.Api.DataObjects;
using Shire.Core.Source.Api.FenreVio.Gateway.DataObjects;
using Pelrenia.Core;
using Splat;
using Wolf.Core.Controls;

namespace Wolf.Core.ViewModels.InWorkout.HRZones
{
    public static class HRZoneExtensions
    {

        public static SplatColor GetColorForTargetWidget(this UserHeartRateZone zone)
        {
            // A null zone gives a null number, so it takes the default branch just like 0 or 6.
            switch (zone?.ZoneNumber)
            {
                case 1: return Colors.HRZone1WidgetBackground;
                case 2: return Colors.HRZone2WidgetBackground;
                case 3: return Colors.HRZone3WidgetBackground;
                case 4: return Colors.HRZone4WidgetBackground;
                case 5: return Colors.HRZone5WidgetBackground;
                // Unknown or out-of-range zones get zone 1's background rather than failing.
                default: return Colors.HRZone1WidgetBackground;
            }
        }

        /// <summary>
        /// HRZoneUpdatingBaseViewModelMetrics uses this key to start and stop timing a zone. For
        /// example, 3 gives HeartZone3TimeSeconds, while 0 or 6 gives Unknown.
        /// </summary>
        public static InWorkoutMetric HRZoneToMetric(this int hrZone)
        {
            switch (hrZone)
            {
                case 1: return InWorkoutMetric.HeartZone1TimeSeconds;
                case 2: return InWorkoutMetric.HeartZone2TimeSeconds;
                case 3: return InWorkoutMetric.HeartZone3TimeSeconds;
                case 4: return InWorkoutMetric.HeartZone4TimeSeconds;
                case 5: return InWorkoutMetric.HeartZone5TimeSeconds;
                default: return InWorkoutMetric.Unknown;
            }
        }

        /// <summary>
        /// Same 1 to 5 mapping as HRZoneToMetric, but onto the workout-in-zone time keys.
        /// </summary>
        public static InWorkoutMetric WorkoutInZoneMetric(this int zoneNum)
        {
            switch (zoneNum)
            {
                case 1: return InWorkoutMetric.WorkoutInZone1TimeSeconds;
                case 2: return InWorkoutMetric.WorkoutInZone2TimeSeconds;
                case 3: return InWorkoutMetric.WorkoutInZone3TimeSeconds;
                case 4: return InWorkoutMetric.WorkoutInZone4TimeSeconds;
                case 5: return InWorkoutMetric.WorkoutInZone5TimeSeconds;
                default: return InWorkoutMetric.Unknown;
            }
        }

        /// <summary>
        /// Same 1 to 5 mapping, onto the zone-entered keys; other numbers give Unknown.
        /// </summary>
        public static InWorkoutMetric WorkoutEnteredZoneMetric(this int zoneNum)
        {
            switch (zoneNum)
            {
                case 1: return InWorkoutMetric.WorkoutEnteredZone1;
                case 2: return InWorkoutMetric.WorkoutEnteredZone2;
                case 3: return InWorkoutMetric.WorkoutEnteredZone3;
                case 4: return InWorkoutMetric.WorkoutEnteredZone4;
                case 5: return InWorkoutMetric.WorkoutEnteredZone5;
                default: return InWorkoutMetric.Unknown;
            }
        }
    }
}
