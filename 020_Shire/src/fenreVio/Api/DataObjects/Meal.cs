/*
 * Describes a meal record from the API and loads meals either one at a time by id or as the full
 * list from GetMeals. Get caches a single meal for ninety days under its bare id, and force evicts
 * it first. MyMeals skips the cache and calls the service on every call.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

using fenreVio.Api.Gateway;

namespace fenreVio.Api.DataObjects
{
    public class Meal : WebDataObject
    {
        public enum MealType
        {
            [EnumMember(Value = "breakfast")]
            Breakfast,

            [EnumMember(Value = "lunch")]
            Lunch,

            [EnumMember(Value = "dinner")]
            Dinner,

            [EnumMember(Value = "snack")]
            Snack,

            [EnumMember(Value = "dessert")]
            Dessert,

            [EnumMember(Value = "dressing")]
            Dressing,
        }

        public string Id { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
        public int Calories { get; set; }
        /// <summary>
        /// This is an array, so one meal can carry several types. The EnumMember strings above are
        /// their serialized form.
        /// </summary>
        public MealType[] Type { get; set; }
        public EntreeDish Entree { get; set; }
        public List<SideDish> Sides { get; set; }

        public class EntreeDish
        {
            public string Id { get; set; }
            public int Servings { get; set; }
        }

        public class SideDish
        {
            public string Id { get; set; }
            public int Servings { get; set; }
        }

        public static async Task<Meal> Get(IFenrevioApiService api, string id, bool force = false)
        {
            // Evicting first makes the following lookup miss and refetch from the service.
            if (force)
                await api.Cache.InvalidateObject<Meal>(id);

            // The cache key is the bare meal id with no prefix.
            return await api.Cache.GetOrFetchObject(id, () => FetchMeal(api, id), DateTimeOffset.Now.AddDays(90));
        }

        protected static async Task<Meal> FetchMeal(IFenrevioApiService api, string id)
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetMeal(id));
        }

        public static async Task<List<Meal>> MyMeals(IFenrevioApiService api)
        {
            // Nothing is cached here, and failures are not caught after DefaultPolicy.
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetMeals());
        }
    }
}
