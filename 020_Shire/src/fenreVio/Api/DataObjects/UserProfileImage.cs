using Akavache;
using fenreVio.Api;
using fenreVio.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Polly;
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// Profile image link for a user; Generic is sent by the server.
    /// </summary>
    public class UserProfileImage : WebDataObject
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public enum Sizes
        {
            [EnumMember(Value = "small")]
            Small,
            [EnumMember(Value = "medium")]
            Medium,
            [EnumMember(Value = "large")]
            Large
        }

        public string ImageUrl { get; set; }

        public bool Generic { get; set; }

        /// <summary>
        /// Fetch the specified user's profile image
        /// </summary>
        /// <param name="api"></param>
        /// <param name="force">If true, the fetch will always be sent to the server</param>
        /// <returns>The fetched image</returns>
        public static async Task<UserProfileImage> GetImage(IFenrevioApiService api, string id, Sizes size, bool force = false)
        {
            string cacheId = $"profile-image{id}-{size}";
            if (force)
                await api.SecureCache.InvalidateObject<UserProfileImage>(cacheId);

            // The cache key combines the user id and the size, and an entry is reused for seven
            // days.
            return await api.SecureCache.GetOrFetchObject(cacheId, async () =>
            {
                return await FetchImage(api, id, size);
            },
            DateTimeOffset.Now.AddDays(7.0));
        }

        protected static async Task<UserProfileImage> FetchImage(IFenrevioApiService api, string id, Sizes size)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                // The server gets the EnumMember string for the size, such as "small".
                return await api.Service.GetProfileImage(id, size.GetAttribute<EnumMemberAttribute>().Value);
            });
        }

        /// <summary>
        /// Delete the specified user's profile image
        /// </summary>
        /// <param name="api"></param>
        /// <returns>Did the deletion succeed?</returns>
        public static async Task<bool> DeleteImage(IFenrevioApiService api, string id)
        {
            // Any failure gives false instead of throwing.
            try
            {
                await DefaultPolicy.ExecuteAsync(async () =>
                {
                    await api.Service.DeleteProfileImage(id);
                });
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }
    }
}
