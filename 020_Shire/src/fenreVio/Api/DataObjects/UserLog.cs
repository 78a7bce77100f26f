/*
 * Represents one logged value for a user, such as activity, calories consumed, weight or water,
 * and wraps its server calls. Create first runs the inherited pending-create connectivity check,
 * then posts this object under DefaultPolicy. RetryCreate replays Create with the try-later flag
 * off. Get, Delete and Search are static. Delete reports a failure as false, and Search converts
 * its optional date bounds to Unix time before calling the service.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Polly;
using System.Threading.Tasks;
using Newtonsoft.Json.Converters;
using Akavache;
using fenreVio.Api.Util;
using System.Reactive.Linq;
using System.Runtime.Serialization;

namespace fenreVio.Api.DataObjects
{
    public class UserLog : WebDataObject, IPendingCreate
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum LogType
        {
            [EnumMember(Value = "active")]
            Active,
            [EnumMember(Value = "caloriesconsumed")]
            CaloriesConsumed,
            [EnumMember(Value = "weight")]
            Weight,
            [EnumMember(Value = "water")]
            Water
        }

        /// <summary>
        /// A retry always passes false for ifDisconnectedTryAgainLater, whatever the first attempt
        /// used.
        /// </summary>
        public async Task RetryCreate(IFenrevioApiService api)
        {
            await Create(api, false);
        }


        /// <summary>
        /// Supplies UserLog as the type argument to the inherited check, along with the cache and
        /// user id.
        /// </summary>
        public async Task CheckCreateConnectivity(IBlobCache cache, string userId, bool ifDisconnectedTryAgainLater)
        {
            await CheckPendingCreateConnectivity<UserLog>(cache, userId, ifDisconnectedTryAgainLater);
        }

        /// <summary>
        /// Create the user's activity log with the FenreVio server
        /// </summary>
        /// <param name="api"></param>
        /// <returns></returns>
        public async Task<UserLog> Create(IFenrevioApiService api, bool ifDisconnectedTryAgainLater = false)
        {
            // The check runs before the request, with the secure cache and the signed-in user's
            // id.
            await CheckCreateConnectivity(api.SecureCache, api.CurrentlyAuthenticatedUserId, ifDisconnectedTryAgainLater);

            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.CreateUserLog(this);
            });
        }

        /// <summary>
        /// Fetch a user log via id
        /// </summary>
        /// <param name="api"></param>
        /// <returns></returns>
        public static async Task<UserLog> Get(IFenrevioApiService api, string id)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetUserLog(id);
            });
        }

        /// <summary>
        /// Delete a user's activity log with the FenreVio server
        /// </summary>
        /// <param name="api"></param>
        /// <returns>Did the delete succeed?</returns>
        public static async Task<bool> Delete(IFenrevioApiService api, string id)
        {
            try
            {
                await DefaultPolicy.ExecuteAsync(async () =>
                {
                    await api.Service.DeleteUserLog(id);
                });
            }
            catch (Exception ex)
            {
                // Any exception that escapes the policy is swallowed and reported as false.
                return false;
            }

            return true;
        }

        public static async Task<List<UserLog>> Search(IFenrevioApiService api, DateTime? before = null, DateTime? after = null, string type = null)
        {
            // A missing bound stays null; only a given date goes through DateTimeToUnix.
            long? _before = before != null ? DateTimeToUnix(before.Value) : default(long?);
            long? _after = after != null ? DateTimeToUnix(after.Value) : default(long?);
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                // The type is passed as a raw string, so it is not checked against LogType here.
                return await api.Service.SearchUserLogs(_before,_after,type);
            });
        }

        /// <summary>
        /// Serialized by its EnumMember name, because the LogType enum carries StringEnumConverter.
        /// </summary>
        public LogType Type { get; set; }

        public string Id { get; set; }

        public double Value { get; set; }

        public string RelatedId { get; set; }

        public string UserId { get; set; }

        /// <summary>
        /// Read and written as Unix time through UnixTimeConverter.
        /// </summary>
        [JsonConverter(typeof(UnixTimeConverter))]
        public DateTime Time { get; set; }

        public string RequestingUserId { get; set; }
    }
}
