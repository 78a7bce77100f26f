/*
 * Reads, creates and deletes the current user's favorites through the API service, and keeps the
 * favorites list in the service's cache. Get serves the workout favorites from the cache or
 * fetches them over the network. Create and Delete drop the cached list before calling the
 * service, so the next Get fetches fresh data. Get and InvalidateFavorites both build their cache
 * key with CacheKey, which keeps them pointing at the same entry.
 */
using Akavache;
using fenreVio.Extensions;
using Polly;
using Refit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace fenreVio.Api.DataObjects
{
    public class Favorite : WebDataObject
    {
        /// <summary>
        /// Only Workouts is handled by Get and InvalidateFavorites; any other value makes them
        /// throw ArgumentException.
        /// </summary>
        public enum Model
        {
            [EnumMember(Value = "workouts")]
            Workouts,
            FenreVio,
            Workout
        }
        public const int DefaultPage = 1;
        /// <summary>
        /// Get uses the cache only when page and per_page are exactly these defaults.
        /// </summary>
        public const int DefaultPerPage = 99;

        /// <summary>
        /// With force set, the cached entry is removed first, so the lookup that follows has to
        /// fetch again.
        /// </summary>
        public static async Task<List<T>> Get<T>(IFenrevioApiService api, Model model = Model.Workouts, int page = DefaultPage, int per_page = DefaultPerPage, string notType = "", bool force = false) where T : WebDataObject
        {
            var cacheKey = CacheKey(api, model);
            switch (model)
            {
                case Model.Workouts:
                    if (force)
                    {
                        await api.Cache.InvalidateObject<List<T>>(cacheKey);
                    }

                    // if page or per_page has been changed do not use any caching support
                    if (page != DefaultPage || per_page != DefaultPerPage)
                    {
                        return await FetchFavoriteWorkouts<T>(api, page, per_page, notType); // IGNORE CACHE
                    }

                    return await GetOrFetchFavoriteWorkouts<T>(api, cacheKey, page, per_page, notType);
            }
            throw new ArgumentException("no matching favorite model " + model.ToString());
        }

        protected static async Task<List<T>> GetOrFetchFavoriteWorkouts<T>(IFenrevioApiService api, string cacheKey, int page, int per_page, string notType)
        {
            // Returns the cached list if one is stored under the key and not expired; otherwise it
            // runs the fetch and caches the result for one hour from now.
            return await api.Cache.GetOrFetchObject<List<T>>(cacheKey, async () =>
            {
              return await FetchFavoriteWorkouts<T>(api, page, per_page, notType);
            }, DateTimeOffset.Now.AddHours(1));
        }

        protected static async Task<List<T>> FetchFavoriteWorkouts<T>(IFenrevioApiService api, int page, int per_page, string notType)
        {
            // The service call runs inside DefaultPolicy, which this class inherits.
            var response = await DefaultPolicy.ExecuteAsync(async () =>
            {
                return await api.Service.GetWorkoutFavorites(page, per_page, notType);
            });
            // Cast throws InvalidCastException while ToList enumerates if an item is not a T.
            var data = response.Cast<T>();
            return data.ToList();
        }

        // ===============
        // CREATE & DELETE
        // ===============

        public class CreateFavoriteResponse
        {
            public string Id { get; set; }
            public string RelatedId { get; set; }
            public string RelatedModel { get; set; }
        }

        public static async Task<CreateFavoriteResponse> Create(IFenrevioApiService api,
                                                                        string relatedId,
                                                                        Model relatedModel = Model.Workouts)
        {
            // The cache is cleared before the request, so it is dropped even if the create fails.
            await InvalidateFavorites(api, relatedModel);
            var response = await DefaultPolicy.ExecuteAsync(async () =>
            {
                // The route name comes from the enum value's EnumMember attribute, for example
                // "workouts" for Workouts.
                var model = EnumExtensions.GetAttribute<EnumMemberAttribute>(relatedModel).Value;
                return await api.Service.CreateFavorite(model, relatedId);
            });
            return response;
        }

        public static async Task<bool> Delete(IFenrevioApiService api,
                                                string relatedId,
                                                Model relatedModel = Model.Workouts)
        {
            await InvalidateFavorites(api, relatedModel);
            // Any exception that leaves the policy is turned into a false result rather than
            // passed to the caller.
            try
            {
                await DefaultPolicy.ExecuteAsync(async () =>
                {
                    var model = EnumExtensions.GetAttribute<EnumMemberAttribute>(relatedModel).Value;
                    await api.Service.DeleteFavorite(model, relatedId);
                });
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        async static Task InvalidateFavorites(IFenrevioApiService api, Model relatedModel)
        {
            // Builds the same key that Get reads, so the next Get misses the cache and fetches.
            var cacheKey = CacheKey(api, relatedModel);
            switch (relatedModel)
            {
                case Model.Workouts:
                    await api.Cache.InvalidateObject<List<Workout>>(cacheKey);
                    break;
                default:
                    throw new ArgumentException("no matching favorite model " + relatedModel.ToString());
            }
        }

        // =======
        // MISC
        // =======

        static string CacheKey(IFenrevioApiService api, Model favoriteModel)
        {
            // With user id "42" and Workouts the key is "42-favorites-workouts". With no api or no
            // user id it is "nouser-favorites-workouts".
            var userId = api?.CurrentlyAuthenticatedUserId ?? "nouser";
            var model = (favoriteModel == Model.Workouts) ? "workouts" : string.Empty;
            return userId + "-favorites-" + model;
        }
    }
}
