/*
 * Models a workout with its images and movements, and fetches workouts, their like status and
 * likes or dislikes through the API service. Get and GetPreview read through the Akavache cache
 * under keys that begin with the current user id; force removes the entry first, so the fetch runs
 * again. MyListWorkouts, Like and Dislike go straight to the service inside DefaultPolicy. Like
 * and Dislike report failure as false rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Akavache;
using Newtonsoft.Json;
using System.Reactive.Linq;
using fenreVio.Api.Util;

namespace fenreVio.Api.DataObjects
{
    public class ListWorkout : WebDataObject
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string ShortDescription { get; set; }
        public int HeartRate { get; set; }
        public string DurationType { get; set; }

        public List<string> TargetAreas { get; set; }
        public List<string> RequiredEquipment { get; set; }

        public int TotalDuration { get; set; }
        public string FitnessGoal { get; set; }
        public string FitnessLevel { get; set; }

        public int CalorieEstimate { get; set; }
        public bool IsRecovery { get; set; }

        public Image Images { get; set; }

        public List<MovementDetails> Movements { get; set; }

        /// <summary>
        /// Image URLs grouped by variant; Male, Female and Celebrity each hold the same four size
        /// fields.
        /// </summary>
        public class Image
        {
            public Male Male { get; set; }
            public Female Female { get; set; }
            public Celebrity Celebrity { get; set; }
        }

        public class Celebrity
        {
            public string Small { get; set; }
            public string Medium { get; set; }
            public string Large { get; set; }
            public string Thumbnail { get; set; }
        }

        public class Male
        {
            public string Small { get; set; }
            public string Medium { get; set; }
            public string Large { get; set; }
            public string Thumbnail { get; set; }
        }

        public class Female
        {
            public string Small { get; set; }
            public string Medium { get; set; }
            public string Large { get; set; }
            public string Thumbnail { get; set; }
        }

        public class MovementDetails
        {
            public string Movement { get; set; }
            public int StartDelay { get; set; }
            public int Count { get; set; }
            public string Measurement { get; set; }
            public bool IsRest { get; set; }
        }

        public static async Task<ListWorkout> Get(IFenrevioApiService api, string id, bool force = false)
        {
            // For example, user "u1" and id "w9" give "u1-list-workout-w9", so cached workouts are
            // kept apart per user.
            var cacheKey = api.CurrentlyAuthenticatedUserId + "-list-workout-" + id;

            if (force)
                await api.Cache.InvalidateObject<ListWorkout>(cacheKey);

            // GetOrFetchObject returns the cached object if it is present and not expired.
            // Otherwise it awaits FetchListWorkout and stores the result for 90 days.
            var listWorkout = await api.Cache.GetOrFetchObject(cacheKey, async () => await FetchListWorkout(api, id), DateTimeOffset.Now.AddDays(90));

            return listWorkout;
        }

        protected static async Task<ListWorkout> FetchListWorkout(IFenrevioApiService api, string id)
        {
            return await DefaultPolicy.ExecuteAsync(() => api.Service.GetListWorkout(id));
        }

        public static async Task<ListWorkout> GetPreview(IFenrevioApiService api, bool force = false)
        {
            var cacheKey = api.CurrentlyAuthenticatedUserId + "-list-workout-preview";

            if (force)
                await api.Cache.InvalidateObject<ListWorkout>(cacheKey);

            // The preview key has no id and lasts only 12 hours, so each user keeps a single
            // cached preview.
            var listWorkout = await api.Cache.GetOrFetchObject(cacheKey, async () => await FetchListWorkoutPreview(api), DateTimeOffset.Now.AddHours(12));

            return listWorkout;
        }

        protected static async Task<ListWorkout> FetchListWorkoutPreview(IFenrevioApiService api)
        {
            return await DefaultPolicy.ExecuteAsync(() => api.Service.GetListWorkoutFreePreview());
        }

        public static async Task<List<ListWorkout>> MyListWorkouts(IFenrevioApiService api, string[] ids = null)
        {
            // ids ["a","b"] become "a,b". A null array passes null, and an empty array passes an
            // empty string.
            var _ids = ids == null ? null : string.Join(",", ids);
            return await DefaultPolicy.ExecuteAsync(() => api.Service.GetListWorkouts(_ids));
        }

        public static async Task<ListWorkoutLikeStatus> GetLikes(IFenrevioApiService api, string id, bool force = false)
        {
            var cacheKey = api.CurrentlyAuthenticatedUserId + "-listworkoutlikes-" + id;

            if (force)
                await api.Cache.InvalidateObject<ListWorkoutLikeStatus>(cacheKey);

            // The predicate always returns true, so GetAndFetchLatest always runs the fetch.
            // Awaiting the observable yields its last value, which is the fetched status once the
            // fetch completes; any cached copy is emitted before it.
            var kudo = await api.Cache.GetAndFetchLatest(cacheKey, async () => await FetchListWorkoutComments(api, id), x => true, DateTimeOffset.Now.AddDays(1));

            return kudo;
        }

        /// <summary>
        /// Returns the whole ListWorkoutLikeStatus from GetListWorkoutLikeStatus; GetLikes uses it
        /// as its fetch.
        /// </summary>
        public static async Task<ListWorkoutLikeStatus> FetchListWorkoutComments(IFenrevioApiService api, string id)
        {
            return await DefaultPolicy.ExecuteAsync(() => api.Service.GetListWorkoutLikeStatus(id));
        }

        public static async Task<bool> Like(IFenrevioApiService api, string id, ListWorkoutLikeComment comment = null)
        {
            try
            {
                // Any exception is swallowed and reported as false. The optional comment, possibly
                // null, goes to the service unchanged.
                await DefaultPolicy.ExecuteAsync(() => api.Service.LikeListWorkout(id, comment));
                return true;
            }
            catch (Exception) { }

            return false;
        }

        public static async Task<bool> Dislike(IFenrevioApiService api, string id, ListWorkoutLikeComment comment = null)
        {
            try
            {
                await DefaultPolicy.ExecuteAsync(() => api.Service.DislikeListWorkout(id, comment));
                return true;
            }
            catch (Exception) { }

            return false;
        }
    }

    /// <summary>
    /// The like status of a workout as the service returns it; RelatedModel and Type are plain
    /// strings here, not the enum used in Kudo.
    /// </summary>
    public class ListWorkoutLikeStatus
    {
        public string UserId { get; set; }
        public string RelatedId { get; set; }
        public string RelatedModel { get; set; }
        public string Type { get; set; }
        public List<ListWorkoutLikeComment> Comments { get; set; }
    }

    public class ListWorkoutLikeComment
    {
        /// <summary>
        /// Date and Type have private setters, so they are filled in by the JSON serializer,
        /// and callers can only set Comment.
        /// </summary>
        [JsonProperty]
        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime Date { get; private set; }
        [JsonProperty]
        public string Type { get; private set; }
        public string Comment { get; set; }
    }
}
