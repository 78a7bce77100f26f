/*
 * Models a run, cycle or cardio challenge with its users and date range, and calls the API to get
 * one, list many or create one. MyChallenges serves the user's list from the Akavache cache under
 * a per-user key, then refetches and merges newer results into the collection it already returned,
 * so anything bound to it sees updates. FetchChallenges turns a Query into the service call.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using fenreVio.Api.Util;
using System.Runtime.CompilerServices;
using fenreVio.Collections;
using Akavache;


namespace fenreVio.Api.DataObjects
{
	public class Challenge : WebDataObject
	{
		public Challenge()
		{
		}

		public string Id { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public ChallengeCategory Type { get; set; }
		public string CreatorId { get; set; }
		public string WorkoutId { get; set; }
		public List<ChallengeUser> Users { get; set; }

		/// <summary>
		/// Start and End go through YearMonthDayConverter rather than the default date handling.
		/// </summary>
		[JsonConverter(typeof(YearMonthDayConverter))]
		public DateTime Start { get; set; }

		[JsonConverter(typeof(YearMonthDayConverter))]
		public DateTime End { get; set; }

		public const string DateFormat = "yyyy-MM-dd";

		/// <summary>
		/// Values travel as their lowercase EnumMember strings, for example Cycle as "cycle".
		/// </summary>
		[JsonConverter(typeof(StringEnumConverter))]
		public enum ChallengeCategory
		{
			[EnumMember(Value = "run")]
			Run,
			[EnumMember(Value = "cycle")]
			Cycle,
			[EnumMember(Value = "cardio")]
			Cardio
		}

		public static async Task<Challenge> Get(IFenrevioApiService api, string id)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetChallenge(id);
			});
		}

		public class Query
		{
			public List<string> Ids { get; set; }
			public bool? Created { get; set; }
			public bool? Public { get; set; }
			public string WorkoutId { get; set; }
			public ChallengeCategory? Type { get; set; }
		}

		public static async Task<ObservableCollection<Challenge>> MyChallenges (IFenrevioApiService api, Query query = null, bool force = false)
		{
			// The key depends only on the user, so every query reads and writes the same cached
			// list.
			var key = api.CurrentlyAuthenticatedUserId + "-challenges";
			// Dropping the entry first means the first emission comes from the network, not the
			// cache.
			if (force)
				await api.Cache.InvalidateObject<List<Challenge>>(key);

			TaskCompletionSource<ObservableCollection<Challenge>> tcs = new TaskCompletionSource<ObservableCollection<Challenge>>();
			ObservableCollection<Challenge> result = null;
			// GetAndFetchLatest emits the cached list if one exists, then the fetched one; x =>
			// true refetches on every call, and the result is kept for 14 days.
			api.Cache.GetAndFetchLatest(key, () => FetchChallenges(api, query), x => true, DateTimeOffset.Now.AddDays(14))
				.Subscribe(x =>
				{
					// The first emission completes the awaited task; later ones update that same
					// collection in place, matched by Id through Merge.
					if (result == null)
					{
						result = new ObservableCollection<Challenge>(x);
						tcs.SetResult(result);
					}
					else
					{
						result.Merge(x, k => k.Id);
					}
				},
				ex =>
				{
					// An error before any emission fails the task; after one, the list already returned stands.
					if (result == null)
						tcs.TrySetException(ex);
				});

			return await tcs.Task;
		}

		public static async Task<List<Challenge>> FetchChallenges(IFenrevioApiService api, Query query)
		{
			// Ids ["a","b"] becomes "a,b"; a null query sends every filter as null.
			var ids = query?.Ids != null ? string.Join(",", query.Ids) : null;
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetChallenges(ids, query?.Created, query?.Public, query?.WorkoutId, query?.Type);
			});
		}

		/// <summary>
		/// Posts this challenge and returns the object the service sends back, not this instance.
		/// </summary>
		public async Task<Challenge> Create(IFenrevioApiService api)
		{
			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.CreateChallenge(this);
			});
		}
	}
}
