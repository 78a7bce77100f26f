/*
 * Persists a workout activity record, its time-series stats and summary totals through the API
 * service, and reads it back by id or by search. Create and Get share the secure cache under the
 * log's id with a 90-day expiry, so a log created here is served from the cache by a later Get.
 * Every call except Search goes through DefaultPolicy. Nested types describe the stat series, the
 * summary totals and the search filter that Search turns into flat query arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Akavache;
using fenreVio.Api.Util;
using Newtonsoft.Json;
using Polly;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
    public class ActivityLog : WebDataObject
    {
        public string Id { get; set; }
        public long Duration { get; set; }
        public string Type { get; set; }
        public string UserId { get; set; }
        public string WorkoutId { get; set; }
        public string ListWorkoutId { get; set; }
        public string ExternalActivityLogId { get; set; }
        public string MachineId { get; set; }
        public int SoftwareNumber { get; set; }
        public int SleepScore { get; set; }
        public bool Redundant { get; set; }
        public List<string> CompletedMovements { get; set; }
        public StatGroup Stats { get; set; }
        public StatSummary Summary { get; set; }

        /// <summary>
        /// Start and End are read and written as Unix time values through UnixTimeConverter rather
        /// than as JSON date strings.
        /// </summary>
        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime Start { get; set; }

        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime End { get; set; }

        #region Mutations

        /// <summary>
        /// Stores the log the server returns, not this instance, under the id the server assigned.
        /// This is why a following Get for that id needs no network call.
        /// </summary>
        public async Task<ActivityLog> Create(IFenrevioApiService api)
        {
            var log = await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.CreateActivityLog(this);
            });
            await api.SecureCache.InsertObject(log.Id, log, DateTimeOffset.Now.AddDays(90));
            return log;
        }

        /// <summary>
        /// Unlike Create, the returned private log is not written to the secure cache.
        /// </summary>
        public async Task<ActivityLog> CreatePrivate(IFenrevioApiService api) =>
            await DefaultPolicy.ExecuteAsync(async () =>
                await api.Service.CreatePrivateActivityLog(this)
            );

        /// <summary>
        /// Any exception, including one that escapes DefaultPolicy, is swallowed and reported as
        /// false. True means only that the delete call finished without throwing.
        /// </summary>
        public static async Task<bool> Delete(IFenrevioApiService api, string id)
        {
            try
            {
                await DefaultPolicy.ExecuteAsync(async () =>
                {
                    await api.DeleteActivityLog(id);
                });
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Queries

        public static async Task<ActivityLog> Get(IFenrevioApiService api, string id, bool force = false)
        {
            // With force, the cached entry is dropped first, so GetOrFetchObject has to call
            // FetchActivityLog and store the fresh result.
            if (force)
                await api.SecureCache.InvalidateObject<ActivityLog>(id);

            // Akavache returns an unexpired cached copy if there is one. Otherwise it runs the
            // fetch and caches the result for 90 days from now.
            var log = await api.SecureCache.GetOrFetchObject(id, async () => await FetchActivityLog(api, id),
                DateTimeOffset.Now.AddDays(90));
            return log;
        }

        protected static async Task<ActivityLog> FetchActivityLog(IFenrevioApiService api, string id) =>
            await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await  api.Service.GetActivityLog(id);
            });

        public static async Task<List<ActivityLog>> Search(IFenrevioApiService api, Query query = null, int page = 1,
            int perPage = 30)
        {
            // Null query fields stay null, so the service gets no filter for them. For example, a
            // Type of ["run","row"] becomes "run,row".
            var query_type = query?.Type == null ? null : string.Join(",", query.Type);
            // Before feeds the first date argument and After the second, each converted by
            // DateTimeToUnix.
            var from_day = query?.Before == null ? (long?) null : DateTimeToUnix(query.Before.Value);
            var to_day = query?.After == null ? (long?) null : DateTimeToUnix(query.After.Value);

            // Page numbers are sent as strings, and this call is neither cached nor wrapped in
            // DefaultPolicy.
            return await api.Service.SearchActivityLogs(from_day, to_day, query_type, query?.WorkoutId,
                query?.ListWorkoutId, page.ToString(), perPage.ToString(), query?.Trim);
        }

        public class StatGroup
        {
            public List<Stat> Bpm { get; set; }
            public List<Stat> Calories { get; set; }
            public List<Stat> Elevation { get; set; }
            public List<Stat> Incline { get; set; }
            public List<Stat> Meters { get; set; }
            public List<Stat> Mps { get; set; }
            public List<Stat> Resistance { get; set; }
            public List<Stat> Rpm { get; set; }
            public List<Stat> Watts { get; set; }
            public List<Stat> Reps { get; set; }
            public List<Stat> Spm { get; set; }
            public List<Stat> FiveHundredSplit { get; set; }

            /// <summary>
            /// One sample in a series: Offset locates it in the series and Value may be null for a
            /// missing reading.
            /// </summary>
            public class Stat
            {
                public long Offset { get; set; }
                public double? Value { get; set; }

                public Stat(long offset, double? value)
                {
                    Offset = offset;
                    Value = value;
                }
            }
        }

        public class StatSummary
        {
            public double AverageBpm { get; set; }
            public double MaxBpm { get; set; }
            public double TotalCalories { get; set; }
            public double TotalElevationGain { get; set; }
            public double TotalMeters { get; set; }
            public int TotalSteps { get; set; }
            public int TotalMovements { get; set; }
            public double TotalElevationLoss { get; set; }
            public Splits Splits { get; set; }
        }

        public class Splits
        {
            /// <summary>
            /// Km and Mile hold one long per split, in list order.
            /// </summary>
            public List<long> Km { get; set; }
            public List<long> Mile { get; set; }
        }

        /// <summary>
        /// Null members are left out of the search. Type can hold several values, which Search
        /// joins with commas.
        /// </summary>
        public class Query
        {
            public DateTime? Before { get; set; }
            public DateTime? After { get; set; }
            public string[] Type { get; set; }
            public string WorkoutId { get; set; }
            public string ListWorkoutId { get; set; }
            public string Trim { get; set; }
        }

        #endregion
    }
}
