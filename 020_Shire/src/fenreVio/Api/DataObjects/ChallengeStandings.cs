/*
 * Loads the ranked standings of a challenge, optionally filtered by gender, group, equipment and
 * age range, and keeps them in the user's cache. Get builds a cache key, can drop the cached
 * entry, then asks the cache for the stored list and a fresh one from FetchStandings. The first
 * list to arrive completes the returned task, and later lists overwrite that same instance.
 * FetchStandings turns each Query enum into its EnumMember string before calling the service.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using fenreVio.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Polly;
using Akavache;

namespace fenreVio.Api.DataObjects
{
	public class ChallengeStandings : WebDataObject
	{
		public enum EquipmentStyle
		{
			[EnumMember(Value = "treadmill")]
			Treadmill,
			[EnumMember(Value = "elliptical")]
			Elliptical,
			[EnumMember(Value = "bike")]
			Bike
		}

		public enum Genders
		{
			[EnumMember(Value = "male")]
			Male,
			[EnumMember(Value = "female")]
			Female,
			[EnumMember(Value = "nonbinary")]
			Nonbinary,
			[EnumMember(Value = "unspecified")]
			Unspecified
		}

		public enum Groups
		{
			[EnumMember(Value = "friends")]
			Friends,
			[EnumMember(Value = "me")]
			Me
		}

		/// <summary>
		/// A filter that is not set stays null, and FetchStandings then passes null for it.
		/// StringEnumConverter writes set values by their EnumMember strings when the query becomes
		/// part of the cache key.
		/// </summary>
		public class Query
		{
			[JsonConverter(typeof(StringEnumConverter))]
			public Genders? Gender { get; set; } = null;

			[JsonConverter(typeof(StringEnumConverter))]
			public Groups? Group { get; set; } = null;


			[JsonConverter(typeof(StringEnumConverter))]
			public EquipmentStyle? Equipment { get; set; } = null;

			public int? MinAge { get; set; } = null;
			public int? MaxAge { get; set; } = null;
		}

		public async static Task<List<ChallengeStandings>> Get(
			IFenrevioApiService api, string id, Query query=null, bool force = false)
		{
			// The cache key holds the user, the challenge id and any query, so each filter
			// for the same challenge has its own cached entry.
			var key = $"{api.CurrentlyAuthenticatedUserId}-challengstandings-{id}"
				+ (query == null ? "" : "-" + JsonConvert.SerializeObject(query));

			// Once the cached list is removed, only a fresh fetch can complete the task.
			if(force)
			{
				await api.Cache.InvalidateObject<List<ChallengeStandings>>(key);
			}

			var tcs = new TaskCompletionSource<List<ChallengeStandings>>();
			List<ChallengeStandings> result = null;

			async Task<List<ChallengeStandings>> GetChallengeUsers()
			{
				return await FetchStandings(api, id, query);
			}

			// The predicate always asks for a fetch, so a cached list, when present, arrives first
			// and the server's list follows. A stored entry expires after one day.
			api.Cache.GetAndFetchLatest(key, GetChallengeUsers, x => true, DateTimeOffset.Now.AddDays(1)).Subscribe(x => {
				if(result == null)
				{
					result = x;
					tcs.SetResult(result);
				}
				else
				{
					// Later lists refill the list already handed to the caller instead of
					// replacing it, so anyone holding that reference sees the newer standings.
					result.Clear();
					result.AddRange(x);
				}
			}, ex => tcs.TrySetException(ex));

			// If the fetch fails before anything is emitted, the task fails with that error.
			return await tcs.Task;
		}

		public async static Task<List<ChallengeStandings>> FetchStandings(IFenrevioApiService api, string id, Query query)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetChallengeStandings(
					id,
					query?.Gender?.GetAttribute<EnumMemberAttribute>().Value,
					query?.Group?.GetAttribute<EnumMemberAttribute>().Value,
					query?.Equipment?.GetAttribute<EnumMemberAttribute>().Value,
					query?.MinAge,
					query?.MaxAge
				);
			});
		}

		public string UserId { get; set; }
		public int Rank { get; set; }
		public int Finish { get; set; }
		public string Name { get; set; }
	}
}
