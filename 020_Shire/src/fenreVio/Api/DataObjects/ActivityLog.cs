/*
 * Models a workout activity log that is sent to and read from the web API. Nested types hold
 * per-sample stats, summary totals, splits and search filters, and ActivityLogType holds the list
 * of log types. Most network calls go through api.Service wrapped in DefaultPolicy.ExecuteAsync;
 * Search calls the service directly. Created and fetched logs are kept in api.SecureCache under
 * their id for 90 days, so Create, Get and its force flag all work on one cache entry per log.
 * Disposing a log clears and drops its StatGroup lists.
 */
using Akavache;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using fenreVio.Api.Exceptions;
using fenreVio.Api.Gateway;
using fenreVio.Api.Util;
using fenreVio.Extensions;
using fenreVio.Logger;

using Newtonsoft.Json;

using Splat;

namespace fenreVio.Api.DataObjects
{
   public class ActivityLog : WebDataObject, IDisposable
   {
      /// <summary>
      /// Each member carries the string used for it in JSON via EnumMember. ShouldSerializeOrigin
      /// compares Origin against the HealthKit member's string.
      /// </summary>
      public enum ActivityOrigin
      {
         [System.Runtime.Serialization.EnumMember(Value = "daily")] Daily,
         [System.Runtime.Serialization.EnumMember(Value = "fenrevio-app")] FenrevioApp,
         [System.Runtime.Serialization.EnumMember(Value = "treadmill")] Treadmill,
         [System.Runtime.Serialization.EnumMember(Value = "elliptical")] Elliptical,
         [System.Runtime.Serialization.EnumMember(Value = "strider")] Strider,
         [System.Runtime.Serialization.EnumMember(Value = "bike")] Bike,
         [System.Runtime.Serialization.EnumMember(Value = "stationary bike")] StationaryBike,
         [System.Runtime.Serialization.EnumMember(Value = "third-party")] ThirdParty,
         [System.Runtime.Serialization.EnumMember(Value = "wearable")] Wearable,
         [System.Runtime.Serialization.EnumMember(Value = "sleep-sensor")] SleepSensor,
         [System.Runtime.Serialization.EnumMember(Value = "website")] Website,
         [System.Runtime.Serialization.EnumMember(Value = "fusion")] Fusion,
         [System.Runtime.Serialization.EnumMember(Value = "rower")] Rower,
         [System.Runtime.Serialization.EnumMember(Value = "healthkit")] HealthKit,
        /// <summary>
        /// Unlike the other members, this one has no EnumMember attribute.
        /// </summary>
        ImportedFile
      }

      /// <summary>
      /// Per-sample series, one list per metric. Only Steps starts as an empty list; the others
      /// stay null until they are assigned, for example by deserialization. Readers must therefore
      /// null-check every list but Steps before Dispose, and every list after it.
      /// </summary>
      public class StatGroup : IDisposable
      {
         /// <summary>
         /// One sample: Offset places it in the series, and Value may be null when the sample has
         /// no reading.
         /// </summary>
         public class Stat
         {
            public Stat(long offset, double? value)
            {
               Offset = offset;
               Value = value;
            }

            public long Offset { get; set; }
            public double? Value { get; set; }
         }

         /// <summary>
         /// Clears each list and then nulls it, so the StatGroup cannot be reused afterwards
         /// without reassigning the lists; Steps also ends up null here.
         /// </summary>
         public virtual void Dispose()
         {
            Bpm?.Clear(); Bpm = null;
            Calories?.Clear(); Calories = null;
            Elevation?.Clear(); Elevation = null;
            Incline?.Clear(); Incline = null;
            Meters?.Clear(); Meters = null;
            Mps?.Clear(); Mps = null;
            Resistance?.Clear(); Resistance = null;
            Rpm?.Clear(); Rpm = null;
            Watts?.Clear(); Watts = null;
            Reps?.Clear(); Reps = null;
            Spm?.Clear(); Spm = null;
            FiveHundredSplit?.Clear(); FiveHundredSplit = null;
            AverageFiveHundredSplit?.Clear(); AverageFiveHundredSplit = null;
            XScore?.Clear(); XScore = null;
            Steps?.Clear(); Steps = null;
         }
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
         public List<Stat> AverageFiveHundredSplit { get; set; }
         public List<Stat> XScore { get; set; }
         public List<Stat> Steps { get; set; } = new List<Stat>();
      }

      public class StatSummary
      {
         public double AverageBpm { get; set; }
         public double? MaxBpm { get; set; }
         public double TotalCalories { get; set; }
         public double TotalElevationGain { get; set; }
         public double TotalMeters { get; set; }
         public int TotalSteps { get; set; }
         public int TotalMovements { get; set; }
         public double TotalElevationLoss { get; set; }
         public double AverageFiveHundredSplit { get; set; }
         public Splits Splits { get; set; }
         public int TotalReps { get; set; }
         public double AverageWatts { get; set; }
         public double? MaxWatts { get; set; }
         public double NormalizedPower { get; set; }
         public double AverageSPM { get; set; }
         public double? MaxFiveHundredSplit { get; set; }
         public double? MinFiveHundredSplit { get; set; }
         public double AverageResistance { get; set; }
         public double? MaxSPM { get; set; }
         public double AverageRPM { get; set; }
      }

      /// <summary>
      /// Split times as lists of longs, kept in separate lists for kilometres and miles.
      /// </summary>
      public class Splits
      {
         public List<long> Km { get; set; }
         public List<long> Mile { get; set; }
      }

      /// <summary>
      /// Filter for Search; every property is optional, and a null Query means no filtering.
      /// </summary>
      public class Query
      {
         public DateTime? Before { get; set; }
         public DateTime? After { get; set; }
         public string[] Type { get; set; }
         public string WorkoutId { get; set; }
         public string ListWorkoutId { get; set; }
         public string Trim { get; set; }
         public bool FilterRedundant { get; set; }
      }

      /// <summary>
      /// Set once by Dispose(bool) so a second Dispose call does nothing.
      /// </summary>
      bool isDisposed;

      public string Id { get; set; }
      public long Duration { get; set; }
      public string Type { get; set; }

      public string Origin { get; set; }
      /// <summary>
      /// Newtonsoft's ShouldSerialize convention: Origin is written to JSON only when it equals
      /// HealthKit's EnumMember string, and is left out for any other value, including null.
      /// </summary>
      public bool ShouldSerializeOrigin()
      {
         return Origin == EnumExtensions.GetEnumMemberAttributeValue(ActivityOrigin.HealthKit);
      }

      public string UserId { get; set; }
      public string WorkoutId { get; set; }
      public string ListWorkoutId { get; set; }
      public string ExternalActivityLogId { get; set; }
      public string ProgramId { get; set; }
      public string MachineId { get; set; }
      public int SoftwareNumber { get; set; }
      public int SleepScore { get; set; }
      public bool Redundant { get; set; }
      public List<string> CompletedMovements { get; set; }
      public StatGroup Stats { get; set; }
      public StatSummary Summary { get; set; }
      public string Title { get; set; }
      public string WolfGeneratedId { get; set; }

      /// <summary>
      /// Start and End are converted by UnixTimeConverter, and Search converts its dates with
      /// DateTimeToUnix.
      /// </summary>
      [JsonConverter(typeof(UnixTimeConverter))]
      public DateTime Start { get; set; }
      [JsonConverter(typeof(UnixTimeConverter))]
      public DateTime End { get; set; }
      [JsonConverter(typeof(WorkoutContextConverter))]
      public Workout.WorkoutContext WorkoutContext { get; set; }
      public string LiveWorkoutScheduleId { get; set; }

      /// <summary>
      /// Sends this log to the API and caches the returned log, not this instance. The returned log
      /// is cached under its server id, so a later Get with that id can be answered from the cache.
      /// </summary>
      public async Task<ActivityLog> Create(IFenrevioApiService api)
      {
         var ret = await DefaultPolicy.ExecuteAsync(() =>
         {
            // An empty or null UserId selects the anonymous endpoint.
            return (string.IsNullOrEmpty(UserId)) ? 
                  api.Service.CreateActivityLogAnonymous(this) : 
                  api.Service.CreateActivityLog(this);
         });

         // A null result is logged as fatal and returned to the caller as-is, and nothing is
         // cached.
         if (ret == null)
         {
            fenreVio.Logger.Log.Fatal("Api", $"CreateActivityLog returned a null ActivityLog without throwing an exception, which should never happen. Workout id: {this.WorkoutId}, Wolf Generated Id: {this.WolfGeneratedId}, User Id: {this.UserId}", null);
         }
         else
         {
            await api.SecureCache.InsertObject(ret.Id, ret, DateTimeOffset.Now.AddDays(90));
         }

         return ret;
      }

      /// <summary>
      /// Unlike Create, the result is not cached, so Get will reach the server for it.
      /// </summary>
      public async Task<ActivityLog> CreatePrivate(IFenrevioApiService api)
      {
         var ret = await DefaultPolicy.ExecuteAsync(async () =>
         {
            return await api.Service.CreatePrivateActivityLog(this);
         });

         return ret;
      }

      /// <summary>
      /// Removes the log on the server only; any copy cached by Create or Get stays in SecureCache
      /// until it expires or is invalidated.
      /// </summary>
      public static async Task Delete(IFenrevioApiService api, string id)
      {
         await DefaultPolicy.ExecuteAsync(async () =>
         {
            await api.Service.DeleteActivityLog(id);
         });
      }

      public static async Task<ActivityLog> Get(IFenrevioApiService api, string id, bool force = false)
      {
         // Invalidating first makes GetOrFetchObject miss and call FetchActivityLog, which also
         // refreshes the 90-day entry.
         if (force)
         {
            await api.SecureCache.InvalidateObject<ActivityLog>(id);
         }

         // Akavache returns the cached log while it is unexpired; otherwise it runs the fetch and
         // stores its result under id.
         var ret = await api.SecureCache.GetOrFetchObject(id, async () => 
         {
            return await FetchActivityLog(api, id);
         }, DateTimeOffset.Now.AddDays(90));

         return ret;
      }

      protected static async Task<ActivityLog> FetchActivityLog(IFenrevioApiService api, string id)
      {
         var ret = await DefaultPolicy.ExecuteAsync(async () =>
         {
            return await api.Service.GetActivityLog(id);
         });

         return ret;
      }

      /// <summary>
      /// Results are never cached, and page and perPage are passed through without checks.
      /// </summary>
      public static async Task<List<ActivityLog>> Search(
            IFenrevioApiService api, 
            Query query = null, 
            int page = 1,
            int perPage = 30)
      {
         // Type filters are joined into one value, e.g. ["run","bike"] becomes "run,bike"; a null
         // array sends no type filter.
         var types = query?.Type == null ? null : string.Join(",", query.Type);
         // Before and After are sent as Unix values via DateTimeToUnix, or null when unset.
         var before = query?.Before == null ? (long?)null : DateTimeToUnix(query.Before.Value);
         var after = query?.After == null ? (long?)null : DateTimeToUnix(query.After.Value);

         // Page numbers go as strings, e.g. page 2 and perPage 30 become "2" and "30". A null
         // query sends all filters as null with FilterRedundant false.
         var ret = await api.Service.SearchActivityLogs(
            before,
            after,
            types,
            query?.WorkoutId,
            query?.ListWorkoutId,
            page.ToString(),
            perPage.ToString(),
            query?.Trim,
            query?.FilterRedundant ?? false);

         return ret;
      }

      #region IDisposable Support

      protected virtual void Dispose(bool disposing)
      {
         if (isDisposed)
         {
            return;
         }

         // Only the managed StatGroup is released, and only when called through Dispose().
         if (disposing)
         {
            Stats?.Dispose(); Stats = null;
         }

         isDisposed = true;
      }

      public virtual void Dispose() => Dispose(true);
      #endregion
   }

   /// <summary>
   /// A selectable activity type with its calorie rate, read from the API and cached per user.
   /// </summary>
   public class ActivityLogType : WebDataObject
   {
      public string Type { get; set; }
      public string Name { get; set; }
      [JsonProperty(PropertyName = "calorieRate")]
      public double CalorieRate { get; set; }

      public static async Task<List<ActivityLogType>> GetTypes(IFenrevioApiService api, bool force = false)
      {
         // The key is per user, e.g. user "u1" gives "u1-activity-log-types". A null user id
         // concatenates as empty, giving "-activity-log-types".
         var fetchKey = api.CurrentlyAuthenticatedUserId + "-activity-log-types";

         if (force)
         {
            await api.SecureCache.InvalidateObject<List<ActivityLogType>>(fetchKey);
         }

         // Serves the cached list for this user if unexpired; otherwise fetches through FetchTypes
         // and stores the result for 90 days.
         var ret = await api.SecureCache.GetOrFetchObject(fetchKey, async () =>
         {
            return await FetchTypes(api);
         }, DateTimeOffset.Now.AddDays(90));

         return ret;
      }

      protected static async Task<List<ActivityLogType>> FetchTypes(IFenrevioApiService api)
      {
         var ret = await DefaultPolicy.ExecuteAsync(async () =>
         {
            return await api.Service.GetActivityLogTypes();
         });

         return ret;
      }
   }
}
