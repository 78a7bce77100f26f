/*
 * Models a comment attached to an entity such as a post or workout, and wraps the API calls that
 * read, list, create and delete comments. A Query names the entity group, the entity id and, where
 * needed, the comment id. Every service call receives the group as its EnumMember string. Get
 * caches a single comment with GetOrFetchObject. MyComments emits the cached list first and then a
 * fresh one, and returns a collection that later fetches update. GetBulk, Create and Delete call
 * api.Service directly through WebDataObject.DefaultPolicy.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Collections.Generic;
using fenreVio.Extensions;
using Akavache;
using System.Collections.ObjectModel;
using fenreVio.Collections;

namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// a comment object
    /// </summary>
    public class Comment : WebDataObject
    {
        /// <summary>
        /// id of the comment
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// the user id of the user that made the comment
        /// </summary>
        [JsonProperty("user_id")]
        public string UserId { get; set; }

        /// <summary>
        /// name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// text fo the comment
        /// </summary>
        [JsonProperty("text")]
        public string Text { get; set; }

        /// <summary>
        /// the message
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// the entity type id. ie
        /// </summary>
        [JsonProperty("entity")]
        public EntityGroup Entity { get; set; }

        /// <summary>
        /// This value is read and written through Util.UnixTimeConverter, not the default date
        /// handling.
        /// </summary>
        [JsonProperty("time")]
        [JsonConverter(typeof(Util.UnixTimeConverter))]
        public DateTime Time { get; set; }

        /// <summary>
        /// different type of entities that comment can be attached to
        /// </summary>
        public enum EntityGroup
        {
            /// <summary>
            /// Calls in this class send these strings as the entity argument, not the enum names.
            /// </summary>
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

        public static async Task<Comment> Get(IFenrevioApiService api, Comment.Query query, bool force = false)
        {
            // The key holds Entity, EntityId and CommentId, so each comment has its own cache entry.
            var key = api.CurrentlyAuthenticatedUserId + "-comments-" + query.Entity + "-" + query.EntityId + "-" + query.CommentId;
            // With force set, the cached entry is removed, so the lookup below has to fetch again.
            if (force)
                await api.Cache.InvalidateObject<Comment>(key);

            // Returns the cached comment when one is present. Otherwise it fetches the comment and
            // stores it for 14 days; nothing refreshes it in the background.
            return await api.Cache.GetOrFetchObject(key, async () => await Comment.FetchComment(api, query), DateTimeOffset.Now.AddDays(14));
        }

        protected static async Task<Comment> FetchComment(IFenrevioApiService api, Comment.Query query)
        {
            // The group is converted through its EnumMember attribute before the call, so
            // EntityGroup.ActivityLogs is sent as "activity_logs".
            return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => await api.Service.GetComment(query.Entity.GetAttribute<EnumMemberAttribute>().Value, query.EntityId, query.CommentId));
        }

        /// <summary>
        /// Single-comment reads and deletes use all three values. Listing reads only Entity and
        /// EntityId, and Create ignores CommentId.
        /// </summary>
        public class Query
        {
            public EntityGroup Entity { get; set; }
            public string EntityId { get; set; }
            public string CommentId { get; set; }
        }

        public static async Task<ObservableCollection<Comment>> MyComments(IFenrevioApiService api, Query query, bool force = false)
        {
            // The key holds only the user and EntityId, for example "u1-mycomments-p9"; Entity is
            // not part of it.
            var key = api.CurrentlyAuthenticatedUserId + "-mycomments-" + query.EntityId;
            if (force)
                await api.Cache.InvalidateObject<List<Comment>>(key);

            var tcs = new TaskCompletionSource<ObservableCollection<Comment>>();

            ObservableCollection<Comment> result = null;
            var fetch = new Func<Task<List<Comment>>>(async () => await Comment.FetchComments(api, query));
            // A cached list, if any, is emitted first and the fetched list second. This one is
            // kept for one day, not the 14 days used elsewhere.
            api.Cache.GetAndFetchLatest(key, fetch, x => true, DateTime.Now.AddDays(1))
               .Subscribe(x =>
                              {
                                   // The first emission creates the collection and completes the
                                   // task. Later emissions go to Merge on that same instance,
                                   // keyed on Id, so a caller holding it sees them.
                                   if (result == null)
                                   {
                                       result = new ObservableCollection<Comment>(x);
                                       tcs.SetResult(result);
                                       return;
                                   }

                                   result.Merge(x, k => k.Id);
                               },
                          ex =>
                              {
                                   // Errors fault the task only before the first result arrives.
                                   if (result == null)
                                       tcs.TrySetException(ex);
                               });

            return await tcs.Task;
        }

        protected static async Task<List<Comment>> FetchComments(IFenrevioApiService api, Query query)
        {
		    return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => await api.Service.GetComments(query.Entity.GetAttribute<EnumMemberAttribute>().Value, query.EntityId));
        }

        public static async Task<Dictionary<string, List<Comment>>> GetBulk(IFenrevioApiService api, string ids)
        {
            // The ids string is passed through unchanged, and the service's map of comment lists
            // comes back without caching.
            return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => await api.Service.GetBulkComments(ids));
        }

        public async Task<Comment> Create(IFenrevioApiService api, Comment.Query query)
        {
            return await WebDataObject.DefaultPolicy.ExecuteAsync(async () => await api.Service.CreateComment(this, query.Entity.GetAttribute<EnumMemberAttribute>().Value, query.EntityId));
        }

        public static async Task<bool> Delete(IFenrevioApiService api, Query query)
        {
            // Any exception from the call, including one that escapes the policy, becomes false.
            // True only means that no exception was thrown.
            try
            {
                await WebDataObject.DefaultPolicy.ExecuteAsync(async () => await api.Service.DeleteComment(query.Entity.GetAttribute<EnumMemberAttribute>().Value, query.EntityId, query.CommentId));
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
    }
}
