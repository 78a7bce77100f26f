/*
 * Fetches a user's profile image URL at a chosen size and keeps each answer in the secure cache
 * for seven days, dropping the entry first when force is set. DeleteImage calls the service
 * directly and reports success as a bool. It leaves every cached size in place, so GetImage can
 * still return the old URL until expiry or force.
 */
using System;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Linq;
using Akavache;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using fenreVio.Extensions;

namespace fenreVio.Api.DataObjects
{
    public class UserProfileImage : WebDataObject
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum Sizes
        {
            [EnumMember(Value = "small")] Small,
            [EnumMember(Value = "medium")] Medium,
            [EnumMember(Value = "large")] Large
        }

        public string ImageUrl { get; set; }

        public bool Generic { get; set; }

        /// <summary>
        /// Cached for seven days under the id together with the size, so each size is cached separately.
        /// </summary>
        public static async Task<UserProfileImage> GetImage(IFenrevioApiService api, string id, Sizes size, bool force = false)
        {
            // The key uses the enum name, e.g. id "u1" with Medium gives "u1_Medium", while the
            // request sends the EnumMember text "medium".
            var key = id + "_" + size;
            if (force)
                await api.SecureCache.InvalidateObject<UserProfileImage>(key);

            return await api.SecureCache.GetOrFetchObject(key, async () => await FetchImage(api, id, size), DateTimeOffset.Now + TimeSpan.FromDays(7));
        }

        protected static async Task<UserProfileImage> FetchImage(IFenrevioApiService api, string id, Sizes size)
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetProfileImage(id, size.GetAttribute<EnumMemberAttribute>().Value));
        }

        public static async Task<bool> DeleteImage(IFenrevioApiService api, string id)
        {
            try
            {
                await DefaultPolicy.ExecuteAsync(async () => await api.Service.DeleteProfileImage(id));
            }
            catch (Exception)
            {
                // Any exception becomes false and its cause is discarded.
                return false;
            }

            return true;
        }
    }
}
