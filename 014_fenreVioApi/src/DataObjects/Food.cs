/*
 * Describes a logged food entry with its nutrition values and meal, and moves it to and from the
 * server. Get returns a food from the API's Cache by id, fetching it through FetchFood only when
 * no unexpired entry exists and keeping it for 90 days; force drops the cached copy first. Create
 * and CreateFromCalories post the current object and return the food the server sends back,
 * without touching the cache.
 */
using Akavache;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Refit;
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using fenreVio.Api.Util;

namespace fenreVio.Api.DataObjects
{
    public class Food : WebDataObject
    {
        /// <summary>
        /// Meal is written with StringEnumConverter, which uses these EnumMember values, so
        /// MorningSnack goes over the wire as "morning_snack".
        /// </summary>
        public enum MealType
        {
            [EnumMember(Value = "breakfast")] Breakfast,
            [EnumMember(Value = "lunch")] Lunch,
            [EnumMember(Value = "dinner")] Dinner,
            [EnumMember(Value = "snack")] Snack,
            [EnumMember(Value = "morning_snack")] MorningSnack,
            [EnumMember(Value = "afternoon_snack")] AfternoonSnack,
            [EnumMember(Value = "evening_snack")] EveningSnack,
            [EnumMember(Value = "workout")] Workout
        }

        public enum Sources
        {
            [EnumMember(Value = "fatsecret")] FatSecret,
            [EnumMember(Value = "core")] Core
        }

        /// <summary>
        /// Returns the given food id
        /// </summary>
        public static async Task<Food> Get( IFenrevioApiService api, string foodId, bool force = false )
        {
            // The key is the food id alone, with no user part, and it lives in Cache rather than
            // SecureCache.
            var key = foodId;

            if( force )
                await api.Cache.InvalidateObject<Food>( key );

            // GetOrFetchObject returns the cached food if present and not expired; otherwise it
            // runs FetchFood once and stores the result with a 90-day expiry.
            var food = await api.Cache.GetOrFetchObject(
                key,
                async () => await FetchFood(api, key),
                 DateTimeOffset.Now.AddDays(90.0) );

            return food;
        }

        /// <summary>
        /// Returns a fetched food, or nothing
        /// </summary>
        protected static async Task<Food> FetchFood( IFenrevioApiService api, string id )
        {
            // Any retry or failure handling comes from DefaultPolicy; an exception that gets past
            // it reaches the caller of Get.
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetFood(id));
        }

        /// <summary>
        /// Read and written as Unix time by UnixTimeConverter; Timestamp below is a separate raw
        /// long.
        /// </summary>
        [JsonConverter( typeof(UnixTimeConverter) )]
        public DateTime Date { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public MealType Meal { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public Sources Source { get; set; }

        public string Id { get; set; }
        public int FoodId { get; set; }
        public string ServingId { get; set; }
        public double Servings { get; set; }
        public int Calories { get; set; }
        public string UserId { get; set; }
        public long Timestamp { get; set; }
        public int VitaminA { get; set; }
        public int VitaminC { get; set; }
        public int TransFat { get; set; }
        public double Sugar { get; set; }
        public int Sodium { get; set; }
        public double SaturatedFat { get; set; }
        public double Protein { get; set; }
        public int Potassium { get; set; }
        public double PolyunsaturatedFat { get; set; }
        public double MonounsaturatedFat { get; set; }
        public string MeasurementDescription { get; set; }
        public string MetricServingAmount { get; set; }
        public string MetricServingUnit { get; set; }
        public string NumberOfUnits { get; set; }
        public string ServingDescription { get; set; }
        public int Iron { get; set; }
        public double Fiber { get; set; }
        public double Fat { get; set; }
        public int Cholesterol { get; set; }
        public double Carbohydrates { get; set; }
        public int Calcium { get; set; }
        public string ImageUrl { get; set; }
        public string FoodType { get; set; }
        public string FoodName { get; set; }
        public string BrandName { get; set; }

        /// <summary>
        /// Saves this particular food to the server
        /// </summary>
        public async Task<Food> Create( IFenrevioApiService api )
        {
           // Posts this object as it stands and returns the server's copy; the cached entry for
           // this food is not updated.
           return await DefaultPolicy.ExecuteAsync(async () => await api.Service.CreateFood(this));
        }

        /// <summary>
        /// Saves this particular food to the server
        /// </summary>
        public async Task<Food> CreateFromCalories( IFenrevioApiService api )
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.CreateFoodFromCalories(this));
        }


    }
}
