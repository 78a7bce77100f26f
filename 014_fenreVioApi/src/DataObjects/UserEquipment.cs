/*
 * Models a piece of exercise equipment owned by a user and wraps its server calls. Get serves the
 * signed-in user's list from the secure cache. It calls FetchUserEquipment only when the entry is
 * missing or expired, and force drops the entry first. Create and Delete go straight to the
 * service through DefaultPolicy and leave the cache untouched, so a later Get can return a list
 * that predates them until the hour runs out or force is used.
 */
using System;
using System.Reactive.Linq;
using Akavache;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using fenreVio.Api.Util;

namespace fenreVio.Api.DataObjects
{
    public class UserEquipment : WebDataObject
    {
        /// <summary>
        /// StringEnumConverter writes each value as its EnumMember text, e.g. StationaryBike as
        /// "stationary_bike".
        /// </summary>
        public enum EquipmentStyles
        {
            [EnumMember(Value = "treadmill")] Treadmill,
            [EnumMember(Value = "bike")] Bike,
            [EnumMember(Value = "elliptical")] Elliptical,
            [EnumMember(Value = "strider")] Strider,
            [EnumMember(Value = "shoes")] Shoes,
            [EnumMember(Value = "stationary_bike")] StationaryBike,
            [EnumMember(Value = "wearable")] Wearable,
            [EnumMember(Value = "app")] App
        }

        public string Id { get; set; }
        
        public string UserId { get; set; }

        public string MachineId { get; set; }

        public string Name { get; set; }

        public string Brand { get; set; }

        public string ModelNumber { get; set; }

        public int SoftwareNumber { get; set; }

        public string Image { get; set; }

        public double Odometer { get; set; }

        public int Milliseconds { get; set; }

        public int Workouts { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public EquipmentStyles Type { get; set; }

        [JsonConverter(typeof(YearMonthDayConverter))]
        public DateTime PurchaseDate { get; set; }

        public static async Task<List<UserEquipment>> Get(IFenrevioApiService api, bool force = false)
        {
            // The key is per user, e.g. user "42" gives "42-userequipment", so different accounts
            // never share a cached list.
            var key = api.CurrentlyAuthenticatedUserId + "-userequipment";

            if (force)
                await api.SecureCache.InvalidateObject<List<UserEquipment>>(key);

            // A cached list comes back without a network call until one hour after it was stored;
            // after that, or on a miss, FetchUserEquipment runs and its result is stored.
            return await api.SecureCache.GetOrFetchObject(key, async () => await FetchUserEquipment(api), DateTimeOffset.Now + TimeSpan.FromHours(1));
        }

        protected static async Task<List<UserEquipment>> FetchUserEquipment(IFenrevioApiService api)
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetUserEquipment());
        }

        public async Task<UserEquipment> Create(IFenrevioApiService api)
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.CreateUserEquipment(this));
        }

        public async Task<bool> Delete(IFenrevioApiService api, string id)
        {
            try
            {
                await DefaultPolicy.ExecuteAsync(async () => await api.Service.DeleteUserEquipment(id));
            }
            catch (Exception)
            {
                // Any exception from the call becomes false, so the caller learns only whether it
                // succeeded, not why it failed.
                return false;
            }

            return true;
        }
    }
}
