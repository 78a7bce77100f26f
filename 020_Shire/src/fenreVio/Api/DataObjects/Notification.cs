/*
 * Models a user notification and wraps the service calls that read, update and delete it.
 * MyNotifications is the cached path: it asks Akavache for the stored list under a per-user key
 * and also fetches a fresh one. Its task completes with the first list that arrives, and any later
 * list is merged into that same collection. FetchNotifications is the uncached service call it
 * uses, and the nested Query selects which notifications are requested.
 */
using System;
using Akavache;
using fenreVio.Extensions;
using fenreVio.Api.Util;
using fenreVio.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Collections.ObjectModel;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Polly;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
    public class Notification : WebDataObject
    {
        public string Id { get; set; }

        public string Description { get; set; }

        public bool Viewed { get; set; }

        /// <summary>
        /// StringEnumConverter together with the EnumMember attributes maps each member to its
        /// lower-case JSON string, e.g. Comment to "comment".
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public Types Type { get; set; }

        public enum Types
        {
            [EnumMember(Value = "follow")]
            Follow = 0,

            [EnumMember(Value = "challenge")]
            Challenge = 1,

            [EnumMember(Value = "message")]
            Message = 2,

            [EnumMember(Value = "comment")]
            Comment = 3,

            [EnumMember(Value = "workout")]
            Workout = 4,

            [EnumMember(Value = "generic")]
            Generic = 5
        }

        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime Created { get; set; }

        public static async Task<Notification> Get(IFenrevioApiService api, string id)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetNotification(id);
            });
        }

        public static async Task<ObservableCollection<Notification>> MyNotifications(IFenrevioApiService api, Query query = null, bool force = false)
        {
            // The cache key depends on the user and, when given, on the query, so different queries
            // keep separate cached lists.
            var key = $"{api.CurrentlyAuthenticatedUserId}-notifications";
            // Example: user "u1" with Ids {"a","b"}, Type Comment and Viewed false gives
            // "u1-notifications-a,b-Comment-False"; a null Ids array puts nothing between its
            // dashes.
            if (query != null)
                key += $"-{string.Join(",", query.Ids ?? new string[0])}-{query.Type}-{query.Viewed}";

            if (force)
                await api.Cache.InvalidateObject<List<Notification>>(key);

            var cacheTcs = new TaskCompletionSource<ObservableCollection<Notification>>();
            ObservableCollection<Notification> result = null;

            // The predicate always returns true, so a fetch is made on every call even when a
            // cached list exists; the cached list, if there is one, arrives first and the fetched
            // one after it.
            api.Cache
               .GetAndFetchLatest(key, async () => await FetchNotifications(api, query), x => true, DateTimeOffset.Now.AddDays(1))
               .Subscribe(x => {
                   // Only the first emission completes the task; later ones are merged into the
                   // collection already handed back, matching items by Id, rather than replacing
                   // it.
                   if (result == null)
                   {
                       result = new ObservableCollection<Notification>(x);
                       cacheTcs.SetResult(result);
                   }
                   else
                   {
                       MergeLists.Merge<Notification>(result, x, k => k.Id);
                   }
               }, ex => {
                   // An error fails the task only when nothing has been returned yet; once a list
                   // was delivered, a failed refresh is ignored.
                   if (result == null)
                       cacheTcs.TrySetException(ex);
               });

            return await cacheTcs.Task;
        }

        public static async Task<List<Notification>> FetchNotifications(IFenrevioApiService api, Query query)
        {
            var _ids = query?.Ids != null ? string.Join(",", query.Ids) : null;
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                // A null query sends null for all three filters; the type goes out as its
                // EnumMember value rather than as the member name.
                return await api.Service.GetNotifications(_ids, query?.Type.GetAttribute<EnumMemberAttribute>()?.Value, query?.Viewed);
            });
        }

        public async Task<Notification> Update(IFenrevioApiService api, bool viewed = true)
        {
            // The flag is set on this instance before the request, so it stays changed even if the
            // update fails.
            this.Viewed = viewed;
            return await DefaultPolicy.ExecuteAsync<Notification>(async () =>
            {
                return await api.Service.UpdateNotification(this.Id, this);
            });
        }

        public static async Task<bool> Delete(IFenrevioApiService api, string id)
        {
            // Any exception that escapes DefaultPolicy is turned into false instead of being
            // thrown to the caller.
            try
            {
                await DefaultPolicy.ExecuteAsync(async () =>
                {
                    await api.Service.DeleteNotification(id);
                });
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public class Query
        {
            public string[] Ids { get; set; }

            [JsonConverter(typeof(StringEnumConverter))]
            public Types? Type { get; set; }
            /// <summary>
            /// Viewed starts as false, so a new Query passes false as the viewed filter unless it
            /// is explicitly set to null.
            /// </summary>
            public bool? Viewed { get; set; } = false;
        }
    }
}
