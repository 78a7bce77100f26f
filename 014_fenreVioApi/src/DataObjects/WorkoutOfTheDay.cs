/*
 * Describes a scheduled workout of the day from the web service and loads it through a local
 * Akavache cache. Get and GetHistory build a cache key, optionally drop the cached entry, then
 * return the cached value or call the matching Fetch method. That method runs the service call
 * under DefaultPolicy, and the result is cached for 30 minutes. When populate is set, each entry's
 * linked Workout is loaded separately through Workout.Get and attached, because that property is
 * not serialized. Dispose releases the attached Workout.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ModernHttpClient;
using Refit;
using Polly;
using Splat;
using Akavache;
using System.Runtime.Serialization;
using System.Reactive.Linq;
using fenreVio.Api.Util;
using fenreVio.Extensions;

namespace fenreVio.Api.DataObjects
{
    public class WorkoutOfTheDay : WebDataObject, IDisposable
    {
        public string Id { get; set; }
        public string ImageUri { get; set; }
        public string UserType { get; set; }
        /// <summary>
        /// The EnumMember text is what the Fetch methods send to the service, and
        /// StringEnumConverter also uses it for WorkoutType in JSON.
        /// </summary>
        public enum WotdType
        {
            [EnumMember(Value="cycle")]Cycle,
            [EnumMember(Value="run")]Run,
            [EnumMember(Value="rower")]Rower,
        Running,
        Cycling,
        Other
        }

        public string WorkoutId { get; set; }

        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public WotdType WorkoutType { get; set; }

        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime ScheduleDate { get; set; }

        /// <summary>
        /// Not serialized, so a cached copy holds only WorkoutId. Get and GetHistory fill this
        /// property after reading the cache.
        /// </summary>
        [JsonIgnore]
        public Workout Workout { get; set; }

        public void Dispose()
        {
            this.Workout?.Dispose();
            this.Workout = null;
        }

        public async Task<IBitmap> GetImage(IBlobCache cache, bool force = true)
        {
            // The image is cached under its URL for 90 days, and force is passed straight to the
            // loader.
            return await BitmapImageMixin.LoadImageFromUrl(cache, ImageUri, force, null, null, DateTimeOffset.Now.AddDays(90)).GetAwaiter();
        }

        public static async Task<WorkoutOfTheDay> Get(IFenrevioApiService api, WotdType type, int softwareNumber, bool populate = true, bool force = false, bool roundWorkoutInclineControls = false)
        {
            // The key joins the software number, the enum name and the user id. For example,
            // softwareNumber 12, type Run and user u1 give wod12Runu1, so each user and machine
            // type gets its own entry.
            var cacheKey = "wod" + softwareNumber + type + api.CurrentlyAuthenticatedUserId;

            if (force)
            {
                // Removing the entry first makes the lookup below miss the cache and go to the
                // service.
                await api.Cache.InvalidateObject<WorkoutOfTheDay>(cacheKey).GetAwaiter();
            }

            // Returns the cached object if there is one; otherwise it awaits FetchWorkoutOfTheDay
            // and stores the result for 30 minutes.
            var result = await api.Cache.GetOrFetchObject(cacheKey, async () => await FetchWorkoutOfTheDay(api, type, softwareNumber), DateTimeOffset.Now.AddMinutes(30)).GetAwaiter();

            if (populate)
            {
                // Runs after the cache read, so even a cached result gets its workout from a
                // separate Workout.Get call.
                result.Workout = await Workout.Get(api, result.WorkoutId, softwareNumber, false);
                if (roundWorkoutInclineControls)
                    result.Workout?.RoundInclineControls(0.5);
            }

            return result;
        }

        protected static async Task<WorkoutOfTheDay> FetchWorkoutOfTheDay(IFenrevioApiService api, WotdType type, int softwareNumber)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                // Sends the EnumMember text of the type, so Cycle is sent as cycle.
                return await api.Service.GetWorkoutOfTheDay(type.GetAttribute<EnumMemberAttribute>().Value, softwareNumber);
            });
        }

        public static async Task<List<WorkoutOfTheDay>> GetHistory(IFenrevioApiService api, WotdType type, int softwareNumber, bool populate = true, bool force = false)
        {
            // Unlike Get, this key has no user id, so one history entry serves every user of this
            // cache.
            var cacheKey = "wod-history-" + softwareNumber + type;

            if (force)
            {
                await api.Cache.InvalidateObject<List<WorkoutOfTheDay>>(cacheKey).GetAwaiter();
            }

            var result = await api.Cache.GetOrFetchObject(cacheKey, async () => await FetchWorkoutOfTheDayHistory(api, type, softwareNumber), DateTimeOffset.Now.AddMinutes(30)).GetAwaiter();

            if (populate)
            {
                var tasks = new List<Task<Workout>>();
                // Every workout load starts before any is awaited, so the loads run concurrently,
                // and tasks keeps the same order as result.
                foreach (var i in result)
                {
                    var w = Workout.Get(api, i.WorkoutId, softwareNumber, false);
                    tasks.Add(w);
                }

                await Task.WhenAll(tasks);

                // Index i pairs each entry with the task started for it, and awaiting a finished
                // task just yields its value.
                for (int i = 0; i < result.Count; i++)
                {
                    var wotd = result[i];
                    var workout = await tasks[i];
                    wotd.Workout = workout;
                }
            }

            return result;
        }

        protected static async Task<List<WorkoutOfTheDay>> FetchWorkoutOfTheDayHistory(IFenrevioApiService api, WotdType type, int softwareNumber)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetWorkoutOfTheDayHistory(type.GetAttribute<EnumMemberAttribute>().Value, softwareNumber);
            });
        }
    }
}
