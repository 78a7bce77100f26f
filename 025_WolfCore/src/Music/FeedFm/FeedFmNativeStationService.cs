using Shire.Core.Music.FeedFm;
namespace Wolf.Core.Music.FeedFm
{
    using System.Collections.Generic;
    using fenreVio.Api.DataObjects;
    using Shire.Core.Extensions;

    /// <summary>
    /// The API does not provide music for certain activity types of non-media trainers.
    /// This will return music mixes for workouts where the API music
    /// mix is null or empty (certain categories yield no video)
    /// </summary>
    public class FeedFmNativeStationService : IFeedFmNativeStationService
    {
        /// <summary>
        /// Workout categories that must not get music; compared as listed, in lower case.
        /// </summary>
        private static readonly IReadOnlyList<string> OmittedMusicCategories = new List<string>
        {
            "audio only",
            "outdoor audio only",
            "ted talk",
            "ted talks"
        };

        /// <summary>
        /// Every eligible workout gets this same fallback station; no per-workout station choice is
        /// made here.
        /// </summary>
        protected const string DefaultStationId = "cardio-v1";

        private readonly IFeedFmAvailabilityService feedFmAvailabilityService;

        /// <summary>
        /// Constructs <see cref="FeedFmNativeStationService"/>
        /// </summary>
        public FeedFmNativeStationService(IFeedFmAvailabilityService feedFmAvailabilityService)
        {
            this.feedFmAvailabilityService = feedFmAvailabilityService;
        }

        /// <param name="workout">FeedFM mix will be returned if possible for this workout</param>
        public Mix FeedFmMixForWorkout(Workout workout)
        {
            if (workout == null)
            {
                return null;
            }

            // Returns null when the device, user or workout type is not eligible, the same as for
            // a null workout.
            if (!feedFmAvailabilityService.IsFeedFmFeatureEnabledForWorkout(workout))
            {
                return null;
            }

            return Mix.BuildMixFromFeedFmStationId(DefaultStationId);
        }

        /// <returns>Whether or not this workout is applicable for music</returns>
        public static bool WorkoutNotApplicableForMusic(Workout workout)
        {
            // A null workout counts as applicable here, unlike FeedFmMixForWorkout, which returns
            // null for it.
            if (workout == null)
            {
                return false;
            }

            // True means not applicable: the workout has at least one of the omitted categories.
            return workout.DoesContainAtLeastOneCategoryFromList(OmittedMusicCategories);
        }
    }
}
