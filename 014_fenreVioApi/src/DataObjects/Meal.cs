/*
 * Models a meal with references to its entree and side dishes. It loads one meal through the
 * Akavache cache, or all meals straight from the API service inside DefaultPolicy.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Akavache;
using Refit;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Reactive.Linq;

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
            Dressing
        }

        public string Id { get; set; }
        public string Title { get; set; }
        public string Image { get; set; }
        public int Calories { get; set; }
        public MealType[] Type { get; set; }

        public EntreeDish Entree { get; set; }

        public List<SideDish> Sides { get; set; }

        public static async Task<Meal> Get(IFenrevioApiService api, string id, bool force = false)
        {
            // The cache key is the meal id alone, with no user prefix, so a cached meal is shared
            // by everyone using this cache. force removes the entry so the next line fetches
            // again.
            if (force)
                await api.Cache.InvalidateObject<Meal>(id);

            // A cached meal is returned until it expires, 90 days after it was stored.
            var meal = await api.Cache.GetOrFetchObject(id, async () => await FetchMeal(api, id), DateTimeOffset.Now.AddDays(90));

            return meal;
        }

        protected static async Task<Meal> FetchMeal(IFenrevioApiService api, string id)
        {
            return await DefaultPolicy.ExecuteAsync(() => api.Service.GetMeal(id));
        }

        /// <summary>
        /// Not cached: every call goes to the service.
        /// </summary>
        public static async Task<List<Meal>> MyMeals(IFenrevioApiService api)
        {
            return await DefaultPolicy.ExecuteAsync(() => api.Service.GetMeals());
        }

        /// <summary>
        /// An entree or side points to another dish by its Id, together with a serving count.
        /// </summary>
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
    }
}
