/*
 * Fetches a challenge's ranking list with optional gender, group, equipment and age filters,
 * caching it per user and challenge for a day through Akavache. Get returns the first list
 * emitted, cached or fetched, and when a newer one arrives it clears and refills that same List,
 * so callers holding the reference see the update. FetchStandings turns the filter enums into
 * strings before calling the service.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;
using fenreVio.Api.Util;
using fenreVio.Extensions;
using Akavache;


namespace fenreVio.Api.DataObjects
{
	public class ChallengeStandings : WebDataObject
	{
		public ChallengeStandings()
		{
		}

		public string UserId { get; set; }
		public int Rank { get; set; }

		public int Finish { get; set; }

		public string Name { get; set; }

		public class Query
		{
			[JsonConverter(typeof(StringEnumConverter))]
			public Genders? Gender { get; set; }

			[JsonConverter(typeof(StringEnumConverter))]
			public Groups? Group { get; set; }

			[JsonConverter(typeof(StringEnumConverter))]
			public EquipmentStyle? Equipment { get; set; }
			public int? MinAge { get; set; }
			public int? MaxAge { get; set; }
		}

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

		public enum EquipmentStyle 
		{ 
			[EnumMember(Value = "treadmill")]
			Treadmill,

			[EnumMember(Value = "elliptical")]
			Elliptical,

			[EnumMember(Value = "bike")]
			Bike
		}

		public static async Task<List<ChallengeStandings>> Get(IFenrevioApiService api, string id, Query query = null, bool force = false)
		{
			// The key has the challenge id but not the query, so filtered and unfiltered requests
			// share one entry.
			var key = api.CurrentlyAuthenticatedUserId + "-challengstandings-" + id;
			if (force)
				await api.Cache.InvalidateObject<List<ChallengeStandings>>(key);

			TaskCompletionSource<List<ChallengeStandings>> tcs = new TaskCompletionSource<List<ChallengeStandings>>();
			List<ChallengeStandings> result = null;
			// Kept for one day and refetched on every call because of x => true; an error after
			// the first emission reaches TrySetException on a finished task and changes nothing.
			api.Cache.GetAndFetchLatest(key, () => FetchStandings(api, id, query), x => true, DateTimeOffset.Now.AddDays(1))
				.Subscribe(x =>
				{
					// The first list becomes the returned result; later lists replace its contents
					// rather than the reference.
					if (result == null)
					{
						result = x;
						tcs.SetResult(result);
					}
					else
					{
						result.Clear();
						result.AddRange(x);
					}
				}, ex => tcs.TrySetException(ex));

			return await tcs.Task;
		}

		public static async Task<List<ChallengeStandings>> FetchStandings(IFenrevioApiService api, string id, Query query)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				// Each set filter is sent as its EnumMember value, for example Genders.Male as
				// "male"; unset filters and a null query pass null.
				return await api.Service.GetChallengeStandings(id,
					query?.Gender?.GetAttribute<EnumMemberAttribute>().Value,
					query?.Group?.GetAttribute<EnumMemberAttribute>().Value,
					query?.Equipment?.GetAttribute<EnumMemberAttribute>().Value,
					query?.MinAge,
					query?.MaxAge);
			});
		}
	}
}
