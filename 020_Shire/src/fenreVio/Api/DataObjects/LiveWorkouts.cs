/*
 * Fetches live-workout data from the gateway and caches it in the API service's Akavache cache for
 * one hour. Each public getter builds a cache key and passes GetOrFetchObject a private fetch
 * method, which runs the gateway call inside DefaultPolicy. The cache calls that fetch only when
 * the key is absent or expired. The per-workout lookups turn a 404 ApiException into null, so
 * callers can treat a missing workout as absent, while other failures propagate. The nested types
 * are the shapes that gateway responses and query parameters map onto.
 */
using Akavache;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

using fenreVio.Api.Gateway;
using Polly;
using Refit;

namespace fenreVio.Api.DataObjects
{
    public class LiveWorkouts : WebDataObject
    {
        private const string ScheduleCacheKey = "liveworkout-schedule";
        /// <summary>
        /// Per-id key shared by GetWorkout and GetLiveWorkoutSchedule. Callers append a suffix
        /// when populateObjects is set, so populated and plain results are cached apart.
        /// </summary>
        private static string CacheKeyForId(string id) => $"liveworkout-schedule-{id}";

        public static async Task<List<WorkoutInfo>> GetSchedule(IFenrevioApiService api, Query query = null, bool force = false)
        {
            // Removing the entry first makes the GetOrFetchObject call below miss and go to the
            // server.
            if (force)
                await api.Cache.InvalidateObject<List<WorkoutInfo>>(ScheduleCacheKey);

            // The key is fixed, so the query is used only when the fetch actually runs. Otherwise
            // the cached list is returned for up to an hour, whatever query is passed.
            return await api.Cache.GetOrFetchObject(ScheduleCacheKey, () => FetchWorkoutSchedule(api, query), DateTimeOffset.Now.AddHours(1));
        }

        private static async Task<List<WorkoutInfo>> FetchWorkoutSchedule(IFenrevioApiService api, Query query)
        {
            // A null query becomes an empty Query, so every parameter is sent as null.
            query = query ?? new Query();

            // Dates are sent as Unix values via DateTimeToUnix. An unset bound stays null rather
            // than becoming zero.
            var after = query.After.HasValue ? DateTimeToUnix(query.After.Value) : (long?)null;
            var before = query.Before.HasValue ? DateTimeToUnix(query.Before.Value) : (long?)null;
            return await DefaultPolicy.ExecuteAsync(async () => await api.GetGatewayService<IIFitOreillyApi>().GetLiveWorkoutSchedule(query.Page, query.PerPage, query.Populate, query.IncludeCurrentlyLive, after, before, query.OnlyArchived));
        }

        public static async Task<WorkoutInfo> GetWorkout(IFenrevioApiService api, string liveWorkoutId, bool populateObjects = false)
        {
            try
            {
                // Populated and plain results get separate keys. For example, id "abc" uses
                // "liveworkout-schedule-abc-populated" when populateObjects is true and
                // "liveworkout-schedule-abc" when it is false.
                return await api.Cache.GetOrFetchObject(CacheKeyForId(liveWorkoutId) + (populateObjects ? "-populated" : ""), () => FetchWorkout(api, liveWorkoutId, populateObjects), DateTimeOffset.Now.AddHours(1));
            }catch(ApiException ex)
            {
                // Only NotFound maps to null. Every other ApiException, and any exception of
                // another type, reaches the caller.
                if (ex.StatusCode == System.Net.HttpStatusCode.NotFound) return null;
                throw;
            }
        }

        private static async Task<WorkoutInfo> FetchWorkout(IFenrevioApiService api, string liveWorkoutId, bool populateObjects)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                // The populated endpoint is always asked for "all" objects; no narrower set can be
                // requested here.
                if (populateObjects)
                    return await api.GetGatewayService<IIFitOreillyApi>().GetLiveWorkoutInfoWithObjects(liveWorkoutId, "all");
                else
                    return await api.GetGatewayService<IIFitOreillyApi>().GetLiveWorkoutInfo(liveWorkoutId);

            });
        }

        public static async Task<WorkoutInfo> GetNextLiveWorkoutForWorkout(IFenrevioApiService api, string workoutId, bool populateObjects = false)
        {
            // Goes through the cached schedule lookup, so it shares that key and one-hour expiry.
            // A 404 yields a null schedule, and the null-conditional then returns null.
            var schedule = await GetLiveWorkoutSchedule(api, workoutId, populateObjects);
            return schedule?.Next;
        }

        public static async Task<WorkoutInfoSchedule> GetLiveWorkoutSchedule(IFenrevioApiService api, string workoutId, bool populateObjects = false)
        {
            try
            {
                return await api.Cache.GetOrFetchObject(CacheKeyForId(workoutId) + (populateObjects ? "-populated" : ""), () => FetchLiveWorkoutsForWorkout(api, workoutId, populateObjects), DateTimeOffset.Now.AddHours(1));
            }catch(ApiException ex)
            {
                if (ex.StatusCode == System.Net.HttpStatusCode.NotFound) return null;
                throw;
            }
        }

        private static async Task<WorkoutInfoSchedule> FetchLiveWorkoutsForWorkout(IFenrevioApiService api, string workoutId, bool populateObjects)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                if(populateObjects)
                    return await api.GetGatewayService<IIFitOreillyApi>().GetLiveWorkoutsForWorkoutWithObjects(workoutId, "all");
                else
                    return await api.GetGatewayService<IIFitOreillyApi>().GetLiveWorkoutsForWorkout(workoutId);

            });
        }

        /// <summary>
        /// The EnumMember values are the lowercase strings used when a Populate value is
        /// serialized.
        /// </summary>
        public enum Populate
        {
            [EnumMember(Value = "all")]
            All,

            [EnumMember(Value = "workout")]
            Workout,

            [EnumMember(Value = "trainer")]
            Trainer,

            [EnumMember(Value = "console")]
            Console,
        }

        public class LiveWorkoutEstimates
        {
            public MinMaxInt Seconds { get; set; }
            public MinMaxFloat Meters { get; set; }
            public MinMaxInt Difficulty { get; set; }

            /// <summary>
            /// Pre-creating the three ranges means a new instance starts with zero-valued ranges
            /// instead of null ones.
            /// </summary>
            public LiveWorkoutEstimates()
            {
                Seconds = new MinMaxInt();
                Meters = new MinMaxFloat();
                Difficulty = new MinMaxInt();
            }

            public class MinMaxInt
            {
                public int Min { get; set; }
                public int Max { get; set; }
            }

            public class MinMaxFloat
            {
                public float Min { get; set; }
                public float Max { get; set; }
            }
        }

        public class WorkoutInfo
        {
            public string[] EquipmentType { get; set; }
            public string WorkoutId { get; set; }
            public long AirDateStartTime { get; set; }
            public long AirDateEndTime { get; set; }
            public string LiveStreamUrl { get; set; }
            public bool IsArchived { get; set; }
            public bool IsRerun { get; set; }
            public string Id { get; set; }
            public Workout.WorkoutContext Context { get; set; }
            public int SourceSoftwareNumber { get; set; }
            public ConsoleSpecs SourceConsole { get; set; }
            public LiveWorkoutEstimates Estimates { get; set; }
        }

        public class Query
        {
            public int? Page { get; set; }
            public int? PerPage { get; set; }
            public Populate? Populate { get; set; }
            public bool? IncludeCurrentlyLive { get; set; }
            public DateTime? After { get; set; }
            public DateTime? Before { get; set; }
            public bool? OnlyArchived { get; set; }
        }

        public class WorkoutInfoSchedule
        {
            /// <summary>
            /// These are public fields rather than properties. Next may be null, and
            /// GetNextLiveWorkoutForWorkout passes that straight back.
            /// </summary>
            public WorkoutInfo Next;
            public WorkoutInfo[] Upcoming;
            public WorkoutInfo[] Historical;
        }
    }
}
