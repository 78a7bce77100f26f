/*
 * Models a logged food entry with its meal, source and nutrient values, and wraps the food
 * endpoints. Get serves a food from the cache, fetching it through FetchFood only when no
 * unexpired entry exists, and stores fetched results for 90 days; with force set it drops the
 * entry first so the fetch always runs. Create and CreateFromCalories post the current instance
 * and return the object the server sends back. All requests go through the shared retry policy.
 */
using System;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Api.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Polly;
using Refit;

namespace fenreVio.Api.DataObjects
{
    public class Food : WebDataObject
    {
        /// <summary>
        /// StringEnumConverter writes the EnumMember values, so Source goes out as "fatsecret" or
        /// "core".
        /// </summary>
        public enum Sources
        {
            [EnumMember(Value = "fatsecret")] FatSecret,
            [EnumMember(Value = "core")] Core
        }

        /// <summary>
        /// Serialized the same way, for example MorningSnack becomes "morning_snack".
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

        /// <summary>
        /// Date travels as a Unix time, while Timestamp below is a plain number passed through as
        /// it is.
        /// </summary>
        [JsonConverter(typeof(UnixTimeConverter))]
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

        public static async Task<Food> Get(IFenrevioApiService api, string foodId, bool force = false)
        {
            // Clearing the entry before the lookup makes GetOrFetchObject miss and fetch anew.
            if (force)
            {
                await api.Cache.InvalidateObject<Food>(foodId).GetAwaiter();
            }

            async Task<Food> fetch() => await FetchFood(api, foodId);

            // The cache key is the food id alone, with no user id prefix as feed keys have, so
            // entries are not kept apart per user.
            var result = await api.Cache.GetOrFetchObject(foodId, fetch, DateTimeOffset.Now.AddDays(90));

            return result;
        }

        protected static async Task<Food> FetchFood(IFenrevioApiService api, string id)
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetFood(id));
        }

        public async Task<Food> Create(IFenrevioApiService api)
        {
            // The server's response is returned as its own object rather than copied onto this
            // instance.
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.CreateFood(this));
        }

        public async Task<Food> CreateFromCalories(IFenrevioApiService api)
        {
            // Same flow as Create, but posted to the calorie-based creation endpoint.
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.CreateFoodFromCalories(this));
        }
    }
}
