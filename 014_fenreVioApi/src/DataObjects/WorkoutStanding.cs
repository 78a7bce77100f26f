/*
 * Loads the standings for one workout, returning the cached list first and then refreshing it from
 * the service. MyWorkoutStandings builds a per-user cache key and asks the cache for the stored
 * list. FetchWorkoutStandings calls the service through DefaultPolicy. The caller gets one
 * observable collection, and later fetched results are merged into it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Collections;
using fenreVio.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Polly;
using Refit;

namespace fenreVio.Api.DataObjects
{
	public class WorkoutStanding : WebDataObject
	{
		public enum Genders
		{
			[EnumMember(Value = "male")]
			Male,
			[EnumMember(Value = "female")]
			Female
		}

		public enum Groups
		{
			[EnumMember(Value = "friends")]
			Friends,
			[EnumMember(Value = "me")]
			Me
		}

		public enum Machines
		{
			[EnumMember(Value = "treadmill")]
			Treadmill,
			[EnumMember(Value = "elliptical")]
			Elliptical,
			[EnumMember(Value = "bike")]
			Bike,
			[EnumMember(Value = "freestrider")]
			Freestrider
		}

		/// <summary>
		/// Optional filters: a null member reaches the service as null, and the whole object is
		/// serialized into the cache key.
		/// </summary>
		public class Query {
			[JsonConverter(typeof(StringEnumConverter))]
			public Genders? Gender { get;  set; }
			[JsonConverter(typeof(StringEnumConverter))]
			public Groups? Group { get;  set; }
			[JsonConverter(typeof(StringEnumConverter))]
			public Machines? Equipment { get;  set; }
			public int? MinAge { get;  set; }
			public int? MaxAge { get;  set; }
		}

		#region Properties

		public string UserId { get; set; }

		public int Rank	{ get; set; }

		public int Finish	{ get; set; }

		public string Name	{ get; set; }


		#endregion

		public static async Task<ObservableCollection<WorkoutStanding>> MyWorkoutStandings(IFenrevioApiService api, string id, Query query = null, bool force = false)
		{

			// The key includes the signed-in user, workout id and any query, so each filter
			// combination has its own cached entry.
			var key = api.CurrentlyAuthenticatedUserId + "-myworkoutstandings-" + id
				+ (query == null ? "" : "-" + JsonConvert.SerializeObject(query));

			// Dropping the entry stops GetAndFetchLatest from first returning stale data before
			// the fresh fetch.
			if(force) {
        		await api.Cache.InvalidateObject<List<WorkoutStanding>>(key);
			}

			ObservableCollection<WorkoutStanding> result = null;

			var tcs = new TaskCompletionSource<ObservableCollection<WorkoutStanding>>();

			// GetAndFetchLatest can emit twice, first the cached list and then the fetched one;
			// the predicate always fetches, and stored data expires after one day.
			api.Cache.GetAndFetchLatest(key,
				() => WorkoutStanding.FetchWorkoutStandings(api, id, query),
				x => true, DateTimeOffset.Now.AddDays(1)).Subscribe(x =>
					{
						// Only the first emission completes the task; later ones update the
						// collection the caller already holds, matched by UserId.
						if (result == null)
						{
							result = new ObservableCollection<WorkoutStanding>(x);
							tcs.SetResult(result);
						}
						else
						{
							result.Merge(x, k => k.UserId);
						}
					},
					ex =>
					{
						// Errors after a first result are dropped, so a failed refresh leaves the
						// cached list in place.
						if (result == null)
						{
							tcs.TrySetException(ex);
						}
					});

			return await tcs.Task;
		}

		public static async Task<List<WorkoutStanding>> FetchWorkoutStandings(IFenrevioApiService api, string id, Query query)
		{
			// Enum filters are sent as their EnumMember strings, so Machines.Bike becomes "bike";
			// a null query sends every filter as null.
			return await DefaultPolicy.ExecuteAsync(async () =>		    
			    await api.Service.GetWorkoutStandings(id,
			    	query?.Gender?.GetAttribute<EnumMemberAttribute>().Value,
			    	query?.Group?.GetAttribute<EnumMemberAttribute>().Value,
			    	query?.Equipment?.GetAttribute<EnumMemberAttribute>().Value,
			    	query?.MinAge, query?.MaxAge)
			);
		}
	}
}
