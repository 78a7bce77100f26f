/*
 * Reads, lists, creates and deletes comments attached to an entity through the API service, and
 * runs each remote call inside DefaultPolicy. A Query names the target. Its EntityGroup becomes
 * the EnumMember string the service expects, EntityId picks the entity and CommentId picks one
 * comment. Single comments and per-entity lists are cached in api.Cache under keys that start with
 * the signed-in user id, and passing force drops the cached entry before reading. Bulk reads,
 * creation and deletion go straight to the service without the cache.
 */
using System;
using Akavache;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using fenreVio.Api.Util;
using fenreVio.Extensions;
using fenreVio.Logger;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using fenreVio.Collections;
using System.Runtime.Serialization;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class Comment : WebDataObject
    {
        public string Id { get; set; }
        public string UserId { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string Message { get; set; }
        public EntityGroup Entity { get; set; }

        /// <summary>
        /// Each member's EnumMember value is the string sent to the service; for example,
        /// Challenges becomes "challenges".
        /// </summary>
        public enum EntityGroup
        {
            [EnumMember(Value = "activity_logs")]
            ActivityLogs,
            [EnumMember(Value = "challenges")]
            Challenges,
            [EnumMember(Value = "conversations")]
            Conversations,
            [EnumMember(Value = "foods")]
            Foods,
            [EnumMember(Value = "posts")]
            Posts,
            [EnumMember(Value = "workouts")]
            Workouts,
        }

        /// <summary>
        /// Get and Delete read all three fields, while the list and create calls ignore CommentId.
        /// </summary>
        public class Query
        {
            public EntityGroup Entity { get; set; }
            public string EntityId { get; set; }
            public string CommentId { get; set; }
        }

        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime Time { get; set; }

        public static async Task<Comment> Get(IFenrevioApiService api, Query query, bool force = false)
        {
            // The key includes Entity, EntityId and CommentId, so each comment fetched by the
            // same user has its own cache slot.
            var key = api.CurrentlyAuthenticatedUserId + "-comments-" + query.Entity + "-" + query.EntityId + "-" + query.CommentId;

            if(force)
            {
                await api.Cache.InvalidateObject<Comment>(key);
            }

            // A cache hit within the 14-day lifetime returns without calling the service. On a
            // miss, FetchComment runs and its result is stored under the key.
            var result = await api.Cache.GetOrFetchObject(key, async () => await FetchComment(api, query), DateTimeOffset.Now.AddDays(14));

            return result;
        }

        protected static async Task<Comment> FetchComment(IFenrevioApiService api, Query query)
        {
            var result = await DefaultPolicy.ExecuteAsync<Comment>(async () =>
            {
                // GetAttribute reads the EnumMember attribute of the enum value, so
                // EntityGroup.Posts sends "posts".
                var comment = await api.Service.GetComment(query.Entity.GetAttribute<EnumMemberAttribute>().Value, query.EntityId, query.CommentId);

                return comment;
            });

            return result;
        }

        public static async Task<ObservableCollection<Comment>> MyComments(IFenrevioApiService api, Query query, bool force = false)
        {
            // The key holds only the user id and EntityId, so queries that differ only in Entity
            // share one cache slot.
            var key = api.CurrentlyAuthenticatedUserId + "-mycomments-" + query.EntityId;

            if(force)
            {
                await api.Cache.InvalidateObject<List<Comment>>(key);
            }

            var tcs = new TaskCompletionSource<ObservableCollection<Comment>>();

            ObservableCollection<Comment> result = null;

            // GetAndFetchLatest can emit twice: the cached list first, then the freshly fetched
            // one. The predicate x => true asks for a fetch every time, and the fetched list is
            // stored for one day.
            api.Cache.GetAndFetchLatest(key, async () => await FetchComments(api, query),
            x => true,
            DateTime.Now.AddDays(1)).Subscribe(x =>
            {
                // The first emission builds the collection handed back to the caller. Each later
                // emission is merged into that same instance by Id, so a caller bound to it sees
                // the refresh in place.
                if(result == null)
                {
                    result = new ObservableCollection<Comment>(x);
                    // Once this is set the task is complete, so an error raised by a later
                    // emission reaches TrySetException and has no effect on the caller.
                    tcs.SetResult(result);
                }
                else
                {
                    MergeLists.Merge<Comment>(result, x, k => k.Id);
                }
            }, ex => tcs.TrySetException(ex));

            // Waits only for the first value; if the observable errors before producing one, this
            // await throws that error.
            result = await tcs.Task;

            return result;
        }

        protected static async Task<List<Comment>> FetchComments(IFenrevioApiService api, Query query)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () =>
            {
                var comments = await api.Service.GetComments(query.Entity.GetAttribute<EnumMemberAttribute>().Value, query.EntityId);

                return comments;
            });

            return result;
        }

        /// <summary>
        /// ids is passed to the service unchanged, and the dictionary comes back exactly as the
        /// service returns it.
        /// </summary>
        public static async Task<Dictionary<string, List<Comment>>> GetBulk(IFenrevioApiService api, string ids)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () =>
            {
                var comment = await api.Service.GetBulkComments(ids);

                return comment;
            });

            return result;
        }

        /// <summary>
        /// This instance is the body sent to the service, and the returned object is the service's
        /// copy rather than this instance.
        /// </summary>
        public async Task<Comment> Create(IFenrevioApiService api, Query query)
        {
            var result = await DefaultPolicy.ExecuteAsync(async () =>
            {
                var comment = await api.Service.CreateComment(this, query.Entity.GetAttribute<EnumMemberAttribute>().Value, query.EntityId);

                return comment;
            });

            return result;
        }

        /// <summary>
        /// Any exception still thrown after DefaultPolicy is swallowed and reported as false; true
        /// means the delete call completed.
        /// </summary>
        public static async Task<bool> Delete(IFenrevioApiService api, Query query)
        {
            try
            {
                await DefaultPolicy.ExecuteAsync(async () =>
                {
                    await api.Service.DeleteComment(query.Entity.GetAttribute<EnumMemberAttribute>().Value, query.EntityId, query.CommentId);
                });
            }
            catch(Exception)
            {
                return false;
            }

            return true;
        }
    }
}
