/*
 * Loads training programs from the API through the Akavache cache. Get serves one program by id,
 * fetching on a miss. MyPrograms hands back the user's program list right away from the cache,
 * then updates that same list in place when a fresh fetch arrives. Both fetch helpers run the
 * service call inside DefaultPolicy, and force first removes the cached entry so the next read has
 * to fetch.
 */
using Akavache;
using fenreVio.Api;
using fenreVio.Collections;
using fenreVio.Logger;
using fenreVio.Mathematics;
using Newtonsoft.Json;
using Splat;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
	public class Program : WebDataObject
	{
		public async static Task<Program> Get(IFenrevioApiService api, string id, bool force = false)
		{
			if (force)
				await api.Cache.InvalidateObject<Program>(id);

			// On a cache miss the fetch runs and its result is stored under the id with a 30-day
			// expiry.
			return await api.Cache.GetOrFetchObject<Program>(id, async () => await FetchProgram(api, id), DateTimeOffset.Now.AddDays(30));
		}

		protected async static Task<Program> FetchProgram(IFenrevioApiService api, string id)
		{
			var program = await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetProgram(id);
			});


			return program;
		}

		public async static Task<ObservableCollection<Program>> MyPrograms(IFenrevioApiService api, Query query = null, bool force = false)
		{
			// The key holds only the user id, so every query for one user reads and writes the
			// same cached list; the invalidation below names List<Program> because that is the
			// type GetAndFetchLatest stores.
			var key = $"{api.CurrentlyAuthenticatedUserId}-myprograms";

			if (force)
				await api.Cache.InvalidateObject<List<Program>>(key);

			// GetAndFetchLatest can emit twice, first the cached list and then the fetched one;
			// the task completes on the first emission, so the caller does not wait for the
			// network when a cached copy exists.
			var tcs = new TaskCompletionSource<ObservableCollection<Program>>();
			ObservableCollection<Program> result = null;

			api
				.Cache
				.GetAndFetchLatest(key,
					async () => await FetchPrograms(api, query),
					x => true,
					DateTimeOffset.Now.AddDays(1))
				.Subscribe(
					x =>
					{
						if (result == null)
						{
							result = new ObservableCollection<Program>(x);
							tcs.SetResult(result);
						}
						else
						{
							// Later emissions are merged into the collection already returned,
							// matching items by Id, so holders of that collection see the fresh
							// data.
							MergeLists.Merge(result, x, k => k.Id);
						}
					},
					ex =>
					{
						// An error before any emission fails the task; after that the caller
						// keeps the list it already holds.
						if (result == null)
							tcs.TrySetException(ex);
					});

			return await tcs.Task;
		}

		public static async Task<List<Program>> FetchPrograms(IFenrevioApiService api, Query query)
		{
			// A null query or null Ids sends null; Ids ["a","b"] become "a,b".
			string _ids = query?.Ids == null ? null : string.Join(",", query.Ids);

			var program = await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetPrograms(_ids);
			});


			return program;
		}

		public string Id { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public List<string> Workouts { get; set; }

		[JsonProperty(PropertyName = "difficulty_level")]
		public int Difficulty { get; set; }



		public class Query
		{
			public string[] Ids { get; set; }
		}

		public class ImageInfo
		{
			public string Banner { get; set; }
			public string Thumbnail { get; set; }
		}
	}
}
