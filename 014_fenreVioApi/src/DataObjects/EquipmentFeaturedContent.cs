/*
 * Describes featured content for a console, either a workout or a navigation target, with display
 * labels and an audience tier. Get caches the list per software number for one hour through
 * Akavache. It calls Fetch only when the entry is missing or expired, and force removes the entry
 * first. UserCanAccess decides from the tier and the user's premium status whether an item may be
 * opened.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using Akavache;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Refit;
using Polly;
using Splat;

namespace fenreVio.Api.DataObjects
{
    public class EquipmentFeaturedContent : WebDataObject
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string ImageUrl { get; set; }
        public string Description { get; set; }

        /// <summary>
        /// StringEnumConverter honours the EnumMember values, so this field reads and writes
        /// lowercase strings such as "workout" or "navigation".
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public ContentType Type { get; set; }

        public string NavigationType { get; set; }
        public string WorkoutId { get; set; }
        public string DashboardLabel { get; set; }
        public string PrimaryLabel { get; set; }
        /// <summary>
        /// Unlike Type, this has no converter attribute, so its JSON form depends on the serializer
        /// settings in use.
        /// </summary>
        public UserTypes UserType { get; set; }

        public enum UserTypes
        {
            [EnumMember(Value = "all")]
            All,
            [EnumMember(Value = "premium")]
            Premium,
            [EnumMember(Value = "free")]
            Free
        }

        public enum ContentType
        {
            [EnumMember(Value = "workout")]
            Workout,
            [EnumMember(Value = "navigation")]
            Navigation
        }

        public static async Task<List<EquipmentFeaturedContent>> Get(IFenrevioApiService api, int softwareNumber, bool force = false)
        {
            // Software number 1234 gives the key "equipment-featured-workout-1234". With the
            // one-hour expiry below, a list is at most an hour stale unless force is used.
            var key = $"equipment-featured-workout-{softwareNumber}";

            if (force) 
                await api.Cache.InvalidateObject<List<EquipmentFeaturedContent>>(key);

            return await api.Cache.GetOrFetchObject(key, async () =>
            {
                return await Fetch(api, softwareNumber).ConfigureAwait(false);
            }, DateTimeOffset.Now.AddHours(1));
        }

        protected async static Task<List<EquipmentFeaturedContent>> Fetch(IFenrevioApiService api, int softwareNumber)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetEquipmentFeaturedContent(softwareNumber).ConfigureAwait(false);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// A premium user may open any item. For a non-premium user, All and Free return true and
        /// Premium returns false.
        /// </summary>
        public static bool UserCanAccess(UserTypes userType, bool userIsPremium)
        {
            if (userIsPremium) return true;
            return userType == UserTypes.All || userType == UserTypes.Free;
        }
    }
}
