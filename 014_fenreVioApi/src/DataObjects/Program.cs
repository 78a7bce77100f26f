using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using Akavache;
using fenreVio.Api;
using fenreVio.Collections;
using fenreVio.Extensions;
using Newtonsoft.Json;

namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// A training program. Single programs are cached per id, and a user's program list is cached
    /// per user.
    /// </summary>
    public class Program: WebDataObject
    {
        /// <summary>
        /// The EnumMember values are the strings sent and received on the wire, e.g. LoseWeight
        /// travels as "lose-weight".
        /// </summary>
        public enum Category
        {
            [EnumMember(Value = "map")]
            Map,
            [EnumMember(Value = "training")]
            Training,
            [EnumMember(Value = "trainer")]
            Trainer,
            [EnumMember(Value = "compete")]
            Compete,
            [EnumMember(Value = "lose-weight")]
            LoseWeight,
            [EnumMember(Value = "video")]
            Video,
        }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public string Id { get; set; }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>

        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>

        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the image URI.
        /// </summary>
        /// <value>The image URI.</value>
        public string ImageUri { get; set; }

        /// <summary>
        /// Gets or sets the difficulty.
        /// </summary>
        /// <value>The difficulty.</value>

        public int Difficulty { get; set; }

        /// <summary>
        /// Gets or sets the workouts.
        /// </summary>
        /// <value>The workouts.</value>
        public List<string> Workouts { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public Category Type { get; set; }

        /// <summary>
        /// Gets the program for a given <paramref name="id"/>
        /// </summary>
        /// <param name="api">Api.</param>
        /// <param name="id">Identifier.</param>
        public static async Task<Program> Get(IFenrevioApiService api, string id, bool force = false)
        {
            // Dropping the cached entry first makes GetOrFetchObject go to the network instead of
            // returning the stored copy.
            if (force)
                await api.Cache.InvalidateObject<Program>(id);
            
            // The fetched program is stored under its id and expires 30 days after this call.
            return await api.Cache.GetOrFetchObject(id, () => FetchProgram(api, id), DateTimeOffset.Now.AddDays(30));
        }

        /// <summary>
        /// Fetches the program.
        /// </summary>
        /// <returns>The program.</returns>
        /// <param name="api">Api.</param>
        /// <param name="id">Identifier.</param>
        protected static async Task<Program> FetchProgram(IFenrevioApiService api, string id)
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetProgram(id));
        }

        /// <summary>
        /// Returns a collection that is filled from the cache first and then updated in place as
        /// newer data arrives, so callers should bind to it rather than copy it.
        /// </summary>
        public static async Task<ObservableCollection<Program>> MyPrograms(IFenrevioApiService api, Query query = null, bool force = false)
        {
            // The key includes the user id, so each signed-in user keeps a separate cached list.
            var cache_key = $"{api.CurrentlyAuthenticatedUserId}-myprograms";
            if (query?.Ids != null || query?.Type != null)
                cache_key += $"-{(query.Ids == null ? "" : string.Join(",", query.Ids))}-{query.Type}";

            if (force)
                await api.Cache.InvalidateObject<List<Program>>(cache_key);

            var tcs = new TaskCompletionSource<ObservableCollection<Program>>();
            ObservableCollection<Program> result = null;

            // GetAndFetchLatest can emit twice, first the cached copy and then the fetched one.
            // The predicate always returns true, so a fetch always runs. The stored list expires
            // after one day.
            api.Cache.GetAndFetchLatest(
                cache_key,
                async () => await FetchPrograms(api, query),
                x => true,
                DateTimeOffset.Now.AddDays(1))
            .Subscribe(x =>
            {
                // The first emission creates the collection and completes the task. Later
                // emissions only merge, matched by Id, so the caller's reference stays the same.
                if (result == null)
                {
                    result = new ObservableCollection<Program>(x);
                    tcs.SetResult(result);
                }
                else
                {
                    MergeLists.Merge(result, x, k => k.Id);
                }
            },
            ex =>
            {
                if (result == null)
                    tcs.TrySetException(ex);
            });

            return await tcs.Task;
        }

        /// <summary>
        /// Optional filters for FetchPrograms. A null query or null members mean no filter.
        /// </summary>
        public class Query
        {
            public string[] Ids { get; set; }

            [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
            public Category? Type { get; set; }

            public Query()
            {
            }
        }

        /// <summary>
        /// Fetches the programs.
        /// </summary>
        /// <returns>The programs.</returns>
        /// <param name="api">Api.</param>
        /// <param name="query">Query.</param>
        public static async Task<List<Program>> FetchPrograms(IFenrevioApiService api, Query query)
        {
            // Ids are sent as one comma-separated value, e.g. ["a","b"] becomes "a,b".
            var _ids = query?.Ids == null ? null : string.Join(",", query.Ids);
            // The type filter is sent as its EnumMember string, not the enum name.
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetPrograms(_ids, query?.Type?.GetAttribute<EnumMemberAttribute>().Value));
        }
    }
}
