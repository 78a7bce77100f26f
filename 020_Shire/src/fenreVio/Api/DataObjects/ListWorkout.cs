/*
 * Loads workout definitions and their like status from the service. Single workouts, the free
 * preview and the like status are kept in the Akavache cache under keys that start with the
 * signed-in user's id. List queries, likes and dislikes go straight to the service. Every service
 * call runs through DefaultPolicy, and the Get methods accept force to drop the cached entry
 * first.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api;
using Newtonsoft.Json;

namespace fenreVio.Api.DataObjects
{
    public class ListWorkout : WebDataObject
    { 
        /// <summary>
        /// Image URLs come in three variants with the same four sizes each; Male, Female and
        /// Celebrity share that shape but are separate types.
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
        /// Key example: user "u1" and id "42" give "u1-list-workout-42". GetOrFetchObject returns
        /// the cached copy while it is present, and otherwise fetches and stores it for 90 days.
        /// Force removes the entry first so that a fresh fetch follows.
        /// </summary>
        public static async Task<ListWorkout> Get(IFenrevioApiService api, string id, bool force = false)
        {
            var key = $"{api.CurrentlyAuthenticatedUserId}-list-workout-{id}";
            if (force)
            {
                await api.Cache.InvalidateObject<ListWorkout>(key);
            }

            return await api.Cache
                .GetOrFetchObject(key, async () => {
                    return await FetchListWorkout(api, id);
                }, DateTimeOffset.Now.AddDays(90));
        }

        protected static async Task<ListWorkout> FetchListWorkout(IFenrevioApiService api, string id)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () => {
                return await api.Service.GetListWorkout(id);
            });
            return result;
        }

        /// <summary>
        /// Uses the same caching scheme as Get, with one key per user and a 12 hour lifetime, so
        /// the preview is refetched more often than individual workouts.
        /// </summary>
        public static async Task<ListWorkout> GetPreview(IFenrevioApiService api, bool force = false)
        {
            var key = $"{api.CurrentlyAuthenticatedUserId}-list-workout-preview";
            if (force)
            {
                await api.Cache.InvalidateObject<ListWorkout>(key);
            }

            return await api.Cache
                .GetOrFetchObject(key, async () => {
                    return await FetchListWorkoutPreview(api);
                }, DateTimeOffset.Now.AddHours(12));
        }

        protected static async Task<ListWorkout> FetchListWorkoutPreview(IFenrevioApiService api)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () => {
                return await api.Service.GetListWorkoutFreePreview();
            });
            return result;
        }

        public static async Task<List<ListWorkout>> MyListWorkouts(IFenrevioApiService api, string[] ids = null)
        {
            // Null ids stay null, and a list such as { "a", "b" } is sent as "a,b"; an empty array
            // becomes an empty string, not null.
            string _ids = ids == null ? null : String.Join(",", ids);

            var result = await DefaultPolicy.ExecuteAsync(async () => {
                return await api.Service.GetListWorkouts(_ids);
            });

            return result;
        }

        public static async Task<ListWorkoutLikeStatus> GetLikes(IFenrevioApiService api,string id, bool force = false)
        {
            
            var key = $"{api.CurrentlyAuthenticatedUserId}-listworkoutlikes-" + id;
            if (force)
            {
                await api.Cache.InvalidateObject<ListWorkoutLikeStatus>(key);
            }

            // The predicate always returns true, so any cached value is always followed by a
            // fetch. Awaiting the observable yields its last value, so the caller waits for the
            // fetched status, which also replaces the cache entry for one day.
            return await api.Cache
                .GetAndFetchLatest(key, async () => await FetchListWorkoutComments(api, id),
                    x => true, DateTimeOffset.Now.AddDays(1));
        }

        /// <summary>
        /// Called by GetLikes as its fetch step; it requests GetListWorkoutLikeStatus and lets
        /// exceptions reach the caller.
        /// </summary>
        public static async Task<ListWorkoutLikeStatus> FetchListWorkoutComments(IFenrevioApiService api, string id)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () => {
                return await api.Service.GetListWorkoutLikeStatus(id);
            });

            return result;
        }
        
        /// <summary>
        /// Any exception, including one from DefaultPolicy, yields false. The cache is not touched
        /// here, and GetLikes fetches again on every call anyway.
        /// </summary>
        public static async Task<bool> Like(IFenrevioApiService api, string id, ListWorkoutLikeComment comment = null)

        {
            try
            {
                await DefaultPolicy.ExecuteAsync(async () =>
                {

                    await api.Service.LikeListWorkout(id, comment);
                });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// Mirrors Like against DislikeListWorkout, with the same optional comment and the same
        /// false on any exception.
        /// </summary>
        public static async Task<bool> Dislike(IFenrevioApiService api, string id, ListWorkoutLikeComment comment = null)

        {
            try
            {
                await DefaultPolicy.ExecuteAsync(async () =>
                {

                    await api.Service.DislikeListWorkout(id, comment);
                });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
