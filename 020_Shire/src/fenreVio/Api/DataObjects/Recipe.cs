/*
 * Models a recipe with nutrition facts, ingredients, serving size and diet tags as the API returns
 * it. Get reads one recipe through the Akavache cache, fetching on a miss and keeping the result
 * 90 days; force drops the cached copy first. MyRecipes fetches several recipes by id on every
 * call and skips the cache. Both network paths run the service call inside DefaultPolicy.
 */
using Akavache;
using fenreVio.Api;
using fenreVio.Logger;
using Newtonsoft.Json;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
	public class Recipe : WebDataObject
	{
		public async static Task<Recipe> Get(IFenrevioApiService api, string id, bool force = false)
		{
			if (force)
				await api.Cache.InvalidateObject<Recipe>(id);

			// On a miss the fetched recipe is stored under its id with a 90-day expiry.
			return await api.Cache.GetOrFetchObject<Recipe>(id, async () => await FetchRecipe(api, id), DateTimeOffset.Now.AddDays(90));
		}

		protected async static Task<Recipe> FetchRecipe(IFenrevioApiService api, string id)
		{
			var recipe = await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetRecipe(id);
			});


			return recipe;
		}

		public async static Task<List<Recipe>> MyRecipes(IFenrevioApiService api, string[] ids)
		{
			// Ids are sent as one comma-separated string, so ["r1","r2"] becomes "r1,r2"; a null
			// array sends null.
			string _ids = ids == null ? null : string.Join(",", ids);

			var recipe = await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetRecipes(_ids);
			});


			return recipe;
		}

		/// <summary>
		/// Preferences groups the recipe's diet, meat, cuisine and allergy tags.
		/// </summary>
		public Preference Preferences { get; set; }
		public Ingredient[] Ingredients { get; set; }
		public ServingItem Serving { get; set; }
		/// <summary>
		/// A recipe can carry several meal types at once, for example both lunch and dinner.
		/// </summary>
		public RecipeType[] Type { get; set; }

		public string Id { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }
		public string Image { get; set; }
		public string[] Instructions { get; set; }
		/// <summary>
		/// Times, servings and some nutrients are doubles, while calories, carbohydrate, minerals
		/// and vitamins are ints and hold only whole numbers.
		/// </summary>
		public double PrepTime { get; set; }
		public double CookTime { get; set; }
		public double TotalServings { get; set; }
		public int Calories { get; set; }
		public int Carbohydrate { get; set; }
		public double Protein { get; set; }
		public double Fat { get; set; }
		public double Sugar { get; set; }
		public double Fiber { get; set; }
		public double MonounsaturatedFat { get; set; }
		public double PolyunsaturatedFat { get; set; }
		public double SaturatedFat { get; set; }
		public double TransFat { get; set; }
		public int Cholesterol { get; set; }
		public int Potassium { get; set; }
		public int Sodium { get; set; }
		public int Iron { get; set; }
		public int Calcium { get; set; }
		public int VitaminA { get; set; }
		public int VitaminC { get; set; }

		public class Ingredient
		{
			public string Item { get; set; }
			public string Unit { get; set; }
			/// <summary>
			/// Amount is kept as text, so the API's value passes through without being parsed.
			/// </summary>
			public string Amount { get; set; }
		}

		public class ServingItem
		{
			public string Unit { get; set; }
			public double Amount { get; set; }
		}

		public class Preference
		{
			public List<DietType> Diets { get; set; }
			public List<MeatType> Meats { get; set; }
			/// <summary>
			/// Cuisines holds a single CuisineType, unlike the list and array fields beside it.
			/// </summary>
			public CuisineType Cuisines { get; set; }
			public AllergyType[] Allergies { get; set; }
		}

		/// <summary>
		/// The EnumMember values give each member's lowercase wire name when a string-enum
		/// converter that reads EnumMember is used; without one, these enums map to their numeric
		/// values.
		/// </summary>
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

		public enum DietType
		{
			[EnumMember(Value = "vegetarian")]
			Vegetarian,
			[EnumMember(Value = "paleo")]
			Paleo,
			[EnumMember(Value = "vegan")]
			Vegan,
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
			Turkey,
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
	}
}
