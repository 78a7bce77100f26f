/*
 * Wraps the conversation endpoints of the API service. Static methods fetch one conversation, list
 * them by query, and subscribe or unsubscribe by id, while Create posts the instance itself. Each
 * remote call runs inside the inherited DefaultPolicy, and Subscribe and Unsubscribe turn any
 * failure into a false result instead of throwing. Comment is one message with a Unix-time
 * timestamp, and Query carries the optional filters that GetList turns into request arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class Conversation : WebDataObject
    {
        public string Id { get; set; }
        public List<string> Participants { get; set; }
        public List<Comment> Comments { get; set; }
        public string Message { get; set; }
        [JsonConverter(typeof(Util.UnixTimeConverter))]
        public DateTime Updated { get; set; }

        public static async Task<Conversation> Get(IFenrevioApiService api, string id)
        {
            var ret = await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetConversation(id);
            });
            return ret;
        }
        public static async Task<List<Conversation>> GetList(IFenrevioApiService api, Query query = null)
        {
            // Ids are sent as one comma-joined string, so { "a", "b" } becomes "a,b"; with no
            // query or no Ids this filter is null.
            var _ids = query?.Ids == null ? null : string.Join(",", query.Ids);
            // Since goes out as Unix time through the inherited DateTimeToUnix, or as null when no
            // query or no Since is given.
            var _since = ((query == null || query.Since == null) ? (long?)null : DateTimeToUnix(query.Since.Value));
            var ret = await DefaultPolicy.ExecuteAsync(async () =>
            {
                // Subscribed is a plain bool, so any supplied Query always sends it, false by
                // default; only a null query leaves it null.
                return await api.Service.GetConversations(_ids, query?.Subscribed, _since);
            });
            return ret;
        }
        public static async Task<bool> Subscribe(IFenrevioApiService api, string id)
        {
            try
            {
                await DefaultPolicy.ExecuteAsync(async () =>
                {
                    await api.Service.SubscribeConversation(id);
                    return;
                });
            }
            catch (Exception)
            {
                // Any exception that escapes the policy is reported only as false, so callers
                // cannot tell failure causes apart.
                return false;
            }

            return true;
        }
        public static async Task<bool> Unsubscribe(IFenrevioApiService api, string id)
        {
            try
            {
                await DefaultPolicy.ExecuteAsync(async () =>
                {
                    await api.Service.UnsubscribeConversation(id);
                    return;
                });
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        public async Task<Conversation> Create(IFenrevioApiService api)
        {
            var ret = await DefaultPolicy.ExecuteAsync<Conversation>(async () =>
            {
                // The instance itself is the request body; the server's returned conversation is
                // handed back and this object is left unchanged.
                return await api.Service.CreateConversation(this);
            });
            return ret;
        }

        public class Comment
        {
            public string Id { get; set; }
            public string UserId { get; set; }
            public string Name { get; set; }
            public string Text { get; set; }

            [JsonConverter(typeof(Util.UnixTimeConverter))]
            public DateTime Time { get; set; }
        }

        public class Query
        {
            public string[] Ids { get; set; }
            public bool Subscribed { get; set; }
            public DateTime? Since { get; set; }
        }
    }
}
