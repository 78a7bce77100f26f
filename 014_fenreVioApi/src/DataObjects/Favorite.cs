/*
 * Manages the current user's favorites for a given model, and only workouts are handled. Get reads
 * a per-user list from api.Cache and falls back to the service on a miss, keeping the result for
 * one hour. Create and Delete invalidate that cache entry before they call the service, so the
 * next Get fetches fresh data. Cache keys come from CacheKey, which combines the user id with the
 * model name.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.Serialization;
using System.Text;
using Akavache;
using Polly;
using Newtonsoft.Json;
using System.Reactive.Linq;
using Newtonsoft.Json.Linq;
using System.Linq;
using fenreVio.Extensions;

namespace fenreVio.Api.DataObjects
{
	public class Favorite : WebDataObject
	{
		public class CreateFavoriteResponse {
			public string Id { get; set; }
			public string RelatedId { get; set; }
			public string RelatedModel { get; set; }
		};

		public enum Model
		{
			[EnumMember(Value = "workouts")] Workouts
		}

		/// <summary>
		/// Passing force evicts the cached list first, so GetOrFetchObject has to call the service.
		/// A model with no case here throws ArgumentException before the cache is touched.
		/// </summary>
		public static async Task<List<T>> Get<T>(IFenrevioApiService api, Model model = Model.Workouts, bool force = false)
		  where T : WebDataObject
		{
            var key = CacheKey(api, model);

            Func<Task<List<T>>> apiCall;
			switch (model)
			{
				case Model.Workouts:
					apiCall = async () => { return await FetchFavoriteWorkouts<T>(api); };
                    break;

                default:
					throw new ArgumentException("no matching favorite model " + model);
			}

			if (force)
			{
				// Evict previously cached
				await api.Cache.InvalidateObject<List<T>>(key);
			}

			return await api.Cache.GetOrFetchObject<List<T>>(key, apiCall, DateTimeOffset.Now.AddHours(1));
		}

		protected static async Task<List<T>> FetchFavoriteWorkouts<T>(IFenrevioApiService api)
		{
			var faves = await DefaultPolicy.ExecuteAsync(async () =>
			{
				return await api.Service.GetWorkoutFavorites();
			});
    
            // Cast<T> throws InvalidCastException if the returned items are not of type T.
            return faves.Cast<T>().ToList();
		}

		public static async Task<CreateFavoriteResponse> Create(IFenrevioApiService api, string relatedId, Model relatedModel = Model.Workouts)
		{
			await InvalidateFavorites(api, relatedModel);

			return await DefaultPolicy.ExecuteAsync(async () =>
			{
				// The enum's EnumMember value, for example "workouts", is what gets sent as the
				// model name.
				return await api.Service.CreateFavorite(relatedModel.GetAttribute<EnumMemberAttribute>().Value, relatedId);
			});
		}

		public static async Task<bool> Delete(IFenrevioApiService api, string relatedId, Model relatedModel = Model.Workouts)
		{
			await InvalidateFavorites(api, relatedModel);

			try
			{
				await DefaultPolicy.ExecuteAsync(async () =>
				{
					await api.Service.DeleteFavorite(relatedModel.GetAttribute<EnumMemberAttribute>().Value, relatedId);
				});
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		static async Task InvalidateFavorites(IFenrevioApiService api, Model relatedModel)
		{
			var key = CacheKey(api, relatedModel);

			switch(relatedModel)
			{
				case Model.Workouts:
					await api.Cache.InvalidateObject<List<Workout>>(key);
					break;

				default:
					throw new ArgumentException("no matching favorite model " + relatedModel);
			}
		}

		/// <summary>
		/// Produces, for example, "&lt;userId&gt;-favorite-workouts". When api is null or has no
		/// authenticated user, "nouser" takes the user id's place, so all anonymous callers share
		/// one key.
		/// </summary>
		static string CacheKey(IFenrevioApiService api, Model favoriteModel)
		{
			var key = new StringBuilder();
			key.Append(api?.CurrentlyAuthenticatedUserId ?? "nouser");
			key.Append("-favorite-");

			switch (favoriteModel)
			{
			case Model.Workouts:
				key.Append("workouts");
				break;
			}
			return key.ToString();
		}
	}
}
