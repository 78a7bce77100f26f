/*
 * Describes one piece of a user's fitness equipment and wraps the server calls that list, save and
 * delete it. Get builds a per-user cache key and can evict that entry first. It then serves the
 * list from the secure cache, falling back to FetchUserEquipment, which runs the service call
 * under DefaultPolicy. Fetched lists are kept for one hour. CreateOrUpdate sends this object
 * itself, while Delete sends only the id it is given and turns any exception into false.
 */
using Akavache;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Polly;
using Shire.Core.FitPro.Console;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
    public class UserEquipment : WebDataObject
    {
        public string Id { get; set; }

        public string UserId { get; set; }

        public string MachineId { get; set; }

        public string Name { get; set; }

        public string Brand { get; set; }

        public string ModelNumber { get; set; }

        public int SoftwareNumber { get; set; }

        /// <summary>
        /// Written and read by the enum member's EnumMember name, for example StationaryBike as
        /// "stationary_bike", rather than as a number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public EquipmentStyles Type { get; set; }

        [JsonConverter(typeof(Util.YearMonthDayConverter))]
        public DateTime PurchaseDate { get; set; }

        public string Image { get; set; }

        public double Odometer { get; set; }

        public double Milliseconds { get; set; }

        public int Workouts { get; set; }

        public ConsoleInfoFromJson ConsoleInfo { get; set; }

        /// <summary>
        /// Fetch the users equipment
        /// </summary>
        /// <param name="api"></param>
        /// <param name="force">If true, the fetch will always be sent to the server</param>
        /// <returns>The fetched equipment</returns>
        public static async Task<List<UserEquipment>> Get(IFenrevioApiService api, bool force = false)
        {
            // The key includes the signed-in user's id, so a cached list is stored per user.
            string cacheId = $"{api.CurrentlyAuthenticatedUserId}-userequipment";
            // Forcing removes the cached entry first, so GetOrFetchObject finds nothing and must
            // call the server.
            if (force)
                await api.SecureCache.InvalidateObject<List<UserEquipment>>(cacheId);

            // Entries written here expire one hour after the fetch that stored them.
            return await api.SecureCache.GetOrFetchObject(cacheId, async () =>
            {
                return await FetchUserEquipment(api);
            },
            DateTimeOffset.Now.AddHours(1.0));
        }

        protected static async Task<List<UserEquipment>> FetchUserEquipment(IFenrevioApiService api)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetUserEquipment();
            });
        }

        /// <summary>
        /// Create or update user equipment with the FenreVio server
        /// </summary>
        /// <param name="api"></param>
        /// <returns>The created <see cref="UserEquipment"/></returns>
        public async Task<UserEquipment> CreateOrUpdate(IFenrevioApiService api)
        {
            return await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.CreateOrUpdateUserEquipment(this);
            });
        }

        /// <summary>
        /// Delete user equipment with the FenreVio server
        /// </summary>
        /// <param name="api"></param>
        /// <returns>Did the delete succeed?</returns>
        public async Task<bool> Delete(IFenrevioApiService api, string id)
        {
            try
            {
                // Uses the id argument, not this instance's Id.
                await DefaultPolicy.ExecuteAsync(async () =>
                {
                    await api.Service.DeleteUserEquipment(id);
                });
            }
            catch
            {
                // Any exception that escapes the policy is reported as false instead of being
                // thrown to the caller.
                return false;
            }

            return true;
        }

        public enum EquipmentStyles
        {
            [EnumMember(Value = "treadmill")]
            Treadmill,
            [EnumMember(Value = "bike")]
            Bike,
            [EnumMember(Value = "rower")]
            Rower,
            [EnumMember(Value = "elliptical")]
            Elliptical,
            [EnumMember(Value = "strider")]
            Strider,
            [EnumMember(Value = "shoes")]
            Shoes,
            [EnumMember(Value = "stationary_bike")]
            StationaryBike,
            /// <summary>
            /// BikeStationary has the same numeric value as StationaryBike, so both names denote
            /// one enum value with two declared JSON spellings.
            /// </summary>
            [EnumMember(Value = "stationary bike")]
            BikeStationary = StationaryBike,
            [EnumMember(Value = "wearable")]
            Wearable,
            [EnumMember(Value = "app")]
            App
        }
    }
}
