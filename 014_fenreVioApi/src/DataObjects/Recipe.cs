using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Reactive;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using Akavache;
using fenreVio.Api;
using fenreVio.Collections;
using fenreVio.Extensions;

namespace fenreVio.Api.DataObjects
{
    /// <summary>
    /// A recipe with its nutrition data and its diet, meat, cuisine and allergy tags.
    /// </summary>
    public class Recipe : WebDataObject
    {
        /// <summary>
        /// In every enum below, the EnumMember strings are the wire values and must match the
        /// service exactly, including "middleEeastern".
        /// </summary>
        public enum DietType
        {
            [EnumMember(Value = "vegetarian")]
            Vegetarian,
            [EnumMember(Value = "paleo")]
            Paleo,
            [EnumMember(Value = "vegan")]
            Vegan
        }

        public enum MeatType
        {
            [EnumMember(Value = "beef")]
            Beef,
            [EnumMember(Value = "chicken")]
            Chicken,
            [EnumMember(Value = "fish")]
            Fish,
            [EnumMember(Value = "pork")]
            Pork,
            [EnumMember(Value = "shellfish")]
            Shellfish,
            [EnumMember(Value = "turkey")]
            Turkey
        }

        public enum CuisineType
        {
            [EnumMember(Value = "african")]
            African,
            [EnumMember(Value = "american")]
            American,
            [EnumMember(Value = "cajun")]
            Cajun,
            [EnumMember(Value = "chinese")]
            Chinese,
            [EnumMember(Value = "coastal")]
            Coastal,
            [EnumMember(Value = "greek")]
            Greek,
            [EnumMember(Value = "indian")]
            Indian,
            [EnumMember(Value = "italian")]
            Italian,
            [EnumMember(Value = "japanese")]
            Japanese,
            [EnumMember(Value = "korean")]
            Korean,
            [EnumMember(Value = "mexican")]
            Mexican,
            [EnumMember(Value = "middleEeastern")]
            MiddleEeastern,
            [EnumMember(Value = "thai")]
            Thai,
        }

        public enum AllergyType
        {
            [EnumMember(Value = "dairy")]
            Dairy,
            [EnumMember(Value = "egg")]
            Egg,
            [EnumMember(Value = "gluten")]
            Gluten,
            [EnumMember(Value = "peanut")]
            Peanut,
            [EnumMember(Value = "seafood")]
            Seafood,
            [EnumMember(Value = "sesame")]
            Sesame,
            [EnumMember(Value = "soy")]
            Soy,
            [EnumMember(Value = "treenut")]
            Treenut,
            [EnumMember(Value = "wheat")]
            Wheat,
        }

        public enum RecipeType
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

        /// <summary>
        /// Amount is text, so values like fractions pass through as received.
        /// </summary>
        public class Ingredient
        {
            public string Item { get; set; }

            public string Unit { get; set; }

            public string Amount { get; set; }
        }

        public class ServingItem
        {
            public string Unit { get; set; }

            public double Amount { get; set; }
        }

        /// <summary>
        /// Tags used to match recipes to a user's diet. Diets, Meats and Allergies hold several
        /// values, while Cuisines holds a single value.
        /// </summary>
        public class Preference
        {

            public List<DietType> Diets { get; set; }


            public List<MeatType> Meats { get; set; }

            public CuisineType Cuisines { get; set; }


            public AllergyType[] Allergies { get; set; }
        }

        public Preference Preferences { get; set; }

        public Ingredient[] Ingredients { get; set; }

        public ServingItem Serving { get; set; }

        public RecipeType[] Type { get; set; }

        public string Id { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Image { get; set; }

        public string[] Instructions { get; set; }

        /// <summary>
        /// Gets or sets the prep time.
        /// </summary>
        /// <value>The prep time.</value>
        public double PrepTime { get; set; }

        /// <summary>
        /// Gets or sets the cook time.
        /// </summary>
        /// <value>The cook time.</value>
        public double CookTime { get; set; }
        /// <summary>
        /// Gets or sets the total servings.
        /// </summary>
        /// <value>The total servings.</value>
        public double TotalServings { get; set; }
        /// <summary>
        /// Gets or sets the calories.
        /// </summary>
        /// <value>The calories.</value>
        public int Calories { get; set; }
        /// <summary>
        /// Gets or sets the carbohydrate.
        /// </summary>
        /// <value>The carbohydrate.</value>
        public int Carbohydrate { get; set; }
        /// <summary>
        /// Gets or sets the protein.
        /// </summary>
        /// <value>The protein.</value>
        public double Protein { get; set; }
        /// <summary>
        /// Gets or sets the fat.
        /// </summary>
        /// <value>The fat.</value>
        public double Fat { get; set; }
        /// <summary>
        /// Gets or sets the sugar.
        /// </summary>
        /// <value>The sugar.</value>
        public double Sugar { get; set; }
        /// <summary>
        /// Gets or sets the fiber.
        /// </summary>
        /// <value>The fiber.</value>
        public double Fiber { get; set; }
        /// <summary>
        /// Gets or sets the monounsaturated fat.
        /// </summary>
        /// <value>The monounsaturated fat.</value>
        public double MonounsaturatedFat { get; set; }
        /// <summary>
        /// Gets or sets the polyunsaturated fat.
        /// </summary>
        /// <value>The polyunsaturated fat.</value>
        public double PolyunsaturatedFat { get; set; }
        /// <summary>
        /// Gets or sets the saturated fat.
        /// </summary>
        /// <value>The saturated fat.</value>
        public double SaturatedFat { get; set; }
        /// <summary>
        /// Gets or sets the trans fat.
        /// </summary>
        /// <value>The trans fat.</value>
        public double TransFat { get; set; }
        /// <summary>
        /// Gets or sets the cholesterol.
        /// </summary>
        /// <value>The cholesterol.</value>
        public int Cholesterol { get; set; }
        /// <summary>
        /// Gets or sets the potassium.
        /// </summary>
        /// <value>The potassium.</value>
        public int Potassium { get; set; }
        /// <summary>
        /// Gets or sets the sodium.
        /// </summary>
        /// <value>The sodium.</value>
        public int Sodium { get; set; }
        /// <summary>
        /// Gets or sets the iron.
        /// </summary>
        /// <value>The iron.</value>
        public int Iron { get; set; }
        /// <summary>
        /// Gets or sets the calcium.
        /// </summary>
        /// <value>The calcium.</value>
        public int Calcium { get; set; }
        /// <summary>
        /// Gets or sets the vitamin a.
        /// </summary>
        /// <value>The vitamin a.</value>
        public int VitaminA { get; set; }
        /// <summary>
        /// Gets or sets the vitamin c.
        /// </summary>
        /// <value>The vitamin c.</value>
        public int VitaminC { get; set; }

        /// <summary>
        /// Gets the recipe for a given <paramref name="id"/>
        /// </summary>
        /// <param name="api">Api.</param>
        /// <param name="id">Identifier.</param>
        public static async Task<Recipe> Get(IFenrevioApiService api, string id, bool force = false)
        {
            // Removing the cached copy forces the next read to fetch from the service.
            if (force)
                await api.Cache.InvalidateObject<Recipe>(id);
            
            // A recipe is stored under its id and kept for 90 days, longer than a program's 30.
            return await api.Cache.GetOrFetchObject(id, () => FetchRecipe(api, id), DateTimeOffset.Now.AddDays(90));
        }

        /// <summary>
        /// Fetches the recipe.
        /// </summary>
        /// <returns>The recipe.</returns>
        /// <param name="api">Api.</param>
        /// <param name="id">Identifier.</param>
        protected static async Task<Recipe> FetchRecipe(IFenrevioApiService api, string id)
        {
            // The retry policy applies only to this network fetch; reads served from the cache
            // never call it.
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetRecipe(id));
        }

        /// <summary>
        /// Not cached: every call goes to the service. Ids are joined with commas, and a null array
        /// sends no filter.
        /// </summary>
        public static async Task<List<Recipe>> MyRecipes(IFenrevioApiService api, string[] ids)
        {
            var _ids = ids == null ? null : string.Join(",", ids);
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.GetRecipes(_ids));
        }
    }
}
