/*
 * Loads featured content for a piece of equipment, identified by its software number, and decides
 * who may see each item. Get serves the list from the Akavache cache under a per-number key. It
 * calls Fetch, which hits the API through DefaultPolicy, only when nothing unexpired is cached,
 * and force drops the entry first. UserCanAccess gates an item by its UserTypes value against the
 * user's premium status.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Akavache;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Polly;
using System.Reactive.Linq;
using System.Runtime.Serialization;

namespace fenreVio.Api.DataObjects
{
    public class EquipmentFeaturedContent : WebDataObject
    {
        public static async Task<List<EquipmentFeaturedContent>> Get(IFenrevioApiService api, int softwareNumber, bool force = false)
        {
            // There is one cache entry per software number, so 42 is stored under
            // "equipment-featured-workout-42".
            var key = "equipment-featured-workout-" + softwareNumber;
            if (force)
            {
                // Invalidating before GetOrFetchObject makes sure the fetch runs, which is how
                // force bypasses an entry that has not yet expired.
                await api.Cache.InvalidateObject<List<EquipmentFeaturedContent>>(key);
            }
            var ret = await api.Cache.GetOrFetchObject<List<EquipmentFeaturedContent>>(key,
                    async () =>
                    {
                        return await Fetch(api, softwareNumber);
                    }, DateTimeOffset.Now.AddHours(1));
            return ret;
        }

        protected static async Task<List<EquipmentFeaturedContent>> Fetch(IFenrevioApiService api, int softwareNumber)
        {
            var ret = await DefaultPolicy.ExecuteAsync<List<EquipmentFeaturedContent>>(async () =>
            {
                return await api.Service.GetEquipmentFeaturedContent(softwareNumber);
            });

            return ret;
           
        }

        public enum ContentType
        {
            /// <summary>
            /// The EnumMember values are the lowercase wire names used when these enums are written
            /// as strings.
            /// </summary>
            [EnumMember(Value = "workout")]
            Workout,
            [EnumMember(Value ="navigation")]
            Navigation
        }
        public enum UserTypes
        {
            [EnumMember(Value ="all")]
            All,
            [EnumMember(Value = "premium")]
            Premium,
            [EnumMember(Value = "free")]
            Free
        }

        public string Id { get; set; }
        public string Title { get; set; }
        public string ImageUrl { get; set; }
        public string Description { get; set; }
        public string NavigationType { get; set; }
        public string WorkoutId { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public ContentType Type { get; set; }
        public UserTypes UserType { get; set; }
        public string DashboardLabel { get; set; }
        public string PrimaryLabel { get; set; }

        /// <summary>
        /// Determines if a user can access this EquipmentFeaturedContent
        /// </summary>
        /// <param name="userType">The userType being queried</param>
        /// <param name="userIsPremium">If the user has a premium subscription</param>
        public static bool UserCanAccess(UserTypes userType, bool userIsPremium)
        {
            if (userIsPremium)
            {
                //premium users can access all content
                return true;
            }
            //otherwise only content meant for all users or for free users
            return userType == 0 || userType == UserTypes.Free;
        }
    }
}
