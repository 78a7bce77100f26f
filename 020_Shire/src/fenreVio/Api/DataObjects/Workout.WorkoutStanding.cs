/*
 * Workout leaderboard standings. MyWorkoutStandings returns an observable collection that is
 * filled first with the cached or freshly fetched list. Later data is merged into that same
 * collection by user id. FetchWorkoutStandings calls the service under DefaultPolicy and sends the
 * query's filters as their EnumMember strings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Collections;
using fenreVio.Extensions;
using Newtonsoft.Json;
using Polly;

namespace fenreVio.Api.DataObjects
{
  public class WorkoutStanding : WebDataObject
  {
    public enum Machines
    {
      [EnumMember(Value = "treadmill")]Treadmill,
      [EnumMember(Value = "elliptical")]Elliptical,
      [EnumMember(Value = "bike")]Bike,
      [EnumMember(Value = "freestrider")]Freestrider
    }

    public enum Groups
    {
      [EnumMember(Value = "friends")] Friends,
      [EnumMember(Value = "me")]Me
    }

    public enum Genders
    {
      [EnumMember(Value = "male")] Male,
      [EnumMember(Value = "female")]Female,
      [EnumMember(Value = "nonbinary")]Nonbinary,
      [EnumMember(Value = "unspecified")]Unspecified
    }

    public string UserId { get; set; }
    public int Rank { get; set; }
    public int Finish { get; set; }
    public string Name { get; set; }

    /// <summary>
    /// Optional filters; each one left null is sent to the service as null, so it does not narrow
    /// the results.
    /// </summary>
    public class Query
    {
      [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
      public Genders? Gender { get; set; }

      [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
      public Groups? Group { get; set; }

      [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
      public Machines? Equipment { get; set; }

      public int? MinAge { get; set; }
      public int? MaxAge { get; set; }
    }

    public static async Task<System.Collections.ObjectModel.ObservableCollection<WorkoutStanding>> MyWorkoutStandings(IFenrevioApiService api,
      string id, fenreVio.Api.DataObjects.WorkoutStanding.Query query = null, bool force = false)
    {
      // Keyed by user, id and the query filters, so different filters get separate cached lists.
      var key = api.CurrentlyAuthenticatedUserId + "-myworkoutstandings-" + id
        + (query == null ? "" : "-" + JsonConvert.SerializeObject(query));

      // Forcing drops the cached list so the next read must fetch it again.
      if (force)
        await api.Cache.InvalidateObject<List<WorkoutStanding>>(key);

      // The task completes on the first emission. Emissions after that are merged into the
      // collection the caller already holds, so the caller sees updates after the await returns.
      var tcs = new TaskCompletionSource<System.Collections.ObjectModel.ObservableCollection<WorkoutStanding>>();
      System.Collections.ObjectModel.ObservableCollection<WorkoutStanding> result = null;

      // The x => true predicate fetches fresh data on every call, and the result is kept for one
      // day.
      api.Cache.GetAndFetchLatest(key,
        async () =>
        {
          return await FetchWorkoutStandings(api, id, query);
        },
        x => true,
        DateTimeOffset.Now.AddDays(1),
        false)
        .Subscribe(x =>
      {
        if (result == null)
        {
          result = new System.Collections.ObjectModel.ObservableCollection<WorkoutStanding>(x);
          tcs.SetResult(result);
        }
        else
        {
          // Merging by UserId updates the existing collection in place instead of replacing it.
          MergeLists.Merge(result, x, k => k.UserId);
        }
      }, ex => tcs.TrySetException(ex));

      return await tcs.Task;
    }

    public static async Task<List<WorkoutStanding>> FetchWorkoutStandings(IFenrevioApiService api, string id,
      fenreVio.Api.DataObjects.WorkoutStanding.Query query)
    {
      var result = await DefaultPolicy.ExecuteAsync(async () =>
      {
        // A null query sends null for every filter.
        var res = await api.Service.GetWorkoutStandings(
          id,
          query?.Gender?.GetAttribute<EnumMemberAttribute>().Value,
          query?.Group?.GetAttribute<EnumMemberAttribute>().Value,
          query?.Equipment?.GetAttribute<EnumMemberAttribute>().Value,
          query?.MinAge,
          query?.MaxAge);

        return res;
      });
      return result;
    }
  }
}
