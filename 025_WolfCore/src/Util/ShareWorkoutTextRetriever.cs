/*
 * Builds the link and message used to share a workout: a URL made from the base address and
 * whichever ids are present, and a localized description giving the distance in the user's units.
 */
using System;
using fenreVio.Api;
using UnitConversion;
using Wolf.Core.Resources;
using Wolf.Core.Services.WorkoutContainer;

namespace Wolf.Core.Util
{
    public static class ShareWorkoutTextRetriever
    {
        public static ShareWorkoutText GetShareText(string workoutId, string activityLogId, double distanceMeters, string baseUrl, bool isMetric)
        {
            var text = new ShareWorkoutText
            {
                Url = GetWorkoutUrl(activityLogId, workoutId, baseUrl),
                Description = GetDescription(isMetric, distanceMeters),
            };
            return text;
        }

        private static string GetWorkoutUrl(string activityLogId, string workoutId, string baseUrl)
        {
            string rootUrl = $"{baseUrl}/workout";
            // Each id adds a segment only when it is non-empty. For example, baseUrl "B" with
            // workoutId "w1" and activityLogId "a9" gives "B/workout/w1/a9", and an empty
            // activityLogId gives "B/workout/w1".
            string workoutIDString = !string.IsNullOrEmpty(workoutId) ? $"{ "/" }{ workoutId}" : String.Empty;
            string logIDString = !string.IsNullOrEmpty(activityLogId) ? $"{ "/" }{ activityLogId}" : String.Empty;
            var workoutUrl = $"{rootUrl}{workoutIDString}{logIDString}";
            return workoutUrl;
        }

        private static string GetDescription(bool isMetric, double distanceMeters)
        {
            var units = UnitUtil.GetDistanceUnit(isMetric);
            var descFormat = AppStrings.share_workout_text;
            // The share_workout_text format gets three arguments: the distance converted from
            // meters into the chosen unit, the unit itself, and a fixed tag.
            var distanceString = string.Format(descFormat, UnitUtil.Ensure(DistanceUnit.Meter, units, distanceMeters, -1), units, "@ExampleBrand");

            var viewWorkoutStr = AppStrings.share_workout_view_workout;
            // Trim drops the joining space when viewWorkoutStr is empty.
            return $"{distanceString} {viewWorkoutStr}".Trim();
        }

        public class ShareWorkoutText
        {
            public string Url { get; set; }
            public string Description { get; set; }
        }
    }
}
