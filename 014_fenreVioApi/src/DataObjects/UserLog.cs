/*
 * Represents one logged value of a given type, such as activity, calories consumed, weight or
 * water, and wraps its server calls. Create first runs the base class's pending-create
 * connectivity check with the secure cache and the current user id. It then posts this object
 * through DefaultPolicy and returns the server's copy. RetryCreate, required by IPendingCreate,
 * just re-runs Create. Get, Delete and Search are static and pass ids or filters straight to the
 * service, with no caching.
 */
using System;
using Newtonsoft.Json;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using fenreVio.Api.Util;
using System.Runtime.Serialization;
using Akavache;
using System.Collections.Generic;

namespace fenreVio.Api.DataObjects
{
    public class UserLog : WebDataObject, IPendingCreate
    {
        /// <summary>
        /// The converter attribute sits on the enum itself, so Type serializes as "active",
        /// "caloriesconsumed" and so on without needing an attribute on the property.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public enum LogType
        {
            [EnumMember(Value = "active")] Active,
            [EnumMember(Value = "caloriesconsumed")] CaloriesConsumed,
            [EnumMember(Value = "weight")] Weight,
            [EnumMember(Value = "water")] Water
        }

        public LogType Type { get; set; }

        public string Id { get; set; }
        
        public double Value { get; set; }

        public string RelatedId { get; set; }
            
        public string UserId { get; set; }

        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime Time { get; set; }

        public string RequestingUserId { get; set; }


        public async Task RetryCreate(IFenrevioApiService api)
        {
            // Uses the default ifDisconnectedTryAgainLater of false.
            await Create(api);
        }

        public async Task CheckCreateConnectivity(IBlobCache cache, string userId, bool ifDisconnectedTryAgainLater)
        {
            await CheckPendingCreateConnectivity<UserLog>(cache, userId, ifDisconnectedTryAgainLater);
        }

        public async Task<UserLog> Create(IFenrevioApiService api, bool ifDisconnectedTryAgainLater = false)
        {
            // Runs before the post, so the connectivity outcome, governed by the flag, is settled
            // before any request is sent.
            await CheckCreateConnectivity(api.SecureCache, api.CurrentlyAuthenticatedUserId, ifDisconnectedTryAgainLater);

            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.CreateUserLog(this));
        }

        public static async Task<UserLog> Get(IFenrevioApiService api, string id)
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetUserLog(id));
        }

        public static async Task<bool> Delete(IFenrevioApiService api, string id)
        {
            try
            {
                await DefaultPolicy.ExecuteAsync(async () => await api.Service.DeleteUserLog(id));
            }
            catch (Exception)
            {
                // Any exception becomes false and its cause is discarded.
                return false;
            }

            return true;
        }

        public static async Task<List<UserLog>> Search(IFenrevioApiService api, DateTime? before = null, DateTime? after = null, string type = null)
        {
            // Each bound given becomes a Unix time via DateTimeToUnix. A missing bound stays null
            // and reaches the service as null, along with type.
            var _before = before.HasValue ? DateTimeToUnix(before.Value) : (long?)null;
            var _after = after.HasValue ? DateTimeToUnix(after.Value) : (long?)null;

            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.SearchUserLogs(_before, _after, type));
        }
    }
}
