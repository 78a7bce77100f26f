/*
 * Fetches recommendations for meals, workouts, sleep, activity, calorie goals, steps and water
 * from the API service. Each static method runs one service call through the shared DefaultPolicy,
 * cast to AsyncPolicy, and returns the result. Workout recommendations arrive as JSON text and are
 * deserialized here. No state is kept between calls, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using fenreVio.Api.Support;
using fenreVio.Extensions;
using Newtonsoft.Json;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class Recommendations : WebDataObject
    {
        #region GetMeals

        public static async Task<List<Meal>> GetMeals(IFenrevioApiService api, int calories)
        {
            // The cast requires DefaultPolicy to be an AsyncPolicy at runtime; otherwise an
            // InvalidCastException is thrown before any request is made.
            var result = await ((AsyncPolicy)DefaultPolicy).ExecuteAsync(async () =>
           {
               // The calorie figure is passed to the service unchanged, with no range check here.
               return await api.Service.GetMealRecommendations(calories);
           });

            return result;
        }

        #endregion

        #region GetListWorkouts

        public static async Task<List<ListWorkout>> GetListWorkouts(IFenrevioApiService api, bool force = false)
        {
            var result = await ((AsyncPolicy)DefaultPolicy).ExecuteAsync(async () => {
                return await api.Service.GetListWorkoutRecommendations();
            });

            return result;
        }

        #endregion    
        
        #region GetWorkouts

        public static async Task<RecommendationWorkouts> GetWorkouts(IFenrevioApiService api, bool force = false)
        {
            var result = await ((AsyncPolicy)DefaultPolicy).ExecuteAsync(async () => {
                return await api.Service.GetWorkoutRecommendations();
            });

            // The service returns raw JSON text, so this method deserializes it. Deserialization
            // runs outside the policy, so a null or malformed body throws here rather than being
            // handled by DefaultPolicy.
            return JsonConvert.DeserializeObject<RecommendationWorkouts>(result);
        }

        #endregion
        
        #region GetSleep

        public static async Task<RecommendationSleep> GetSleep(IFenrevioApiService api, bool force = false)
        {
            var result = await ((AsyncPolicy)DefaultPolicy).ExecuteAsync(async () => {
                return await api.Service.GetSleepRecommendations();
            });

            return result;
        }

        #endregion
        
        #region GetActivity

        public static async Task<RecommendationActivity> GetActivity(IFenrevioApiService api, bool force = false)
        {
            var result = await ((AsyncPolicy)DefaultPolicy).ExecuteAsync(async () => {
                return await api.Service.GetActivityRecommendations();
            });

            return result;
        }

        #endregion
        
        #region GetCalorieGoals

        public static async Task<RecommendationCalorieGoals> GetCalorieGoals(IFenrevioApiService api, UserWeight weights = null, bool force = false)
        {
            // Weights are copied only when both fields are set. If Weight is 80 but
            // TargetWeightChange is null, or weights itself is null, _weights becomes null.
            var _weights = (weights?.TargetWeightChange != null && weights?.Weight != null) ? new UserWeight()
            {
                TargetWeightChange = weights.TargetWeightChange,
                Weight = weights.Weight
            } : null;

            async Task<RecommendationCalorieGoals> ExecuteAsync()
            {
                // When _weights is null, the null-conditional chain yields null for both
                // arguments, so no weight data is sent. Otherwise the target change enum is sent
                // as its EnumMember string value.
                return await api.Service.GetCalorieGoalRecommendations(_weights?.Weight, _weights?.TargetWeightChange.GetAttribute<EnumMemberAttribute>().Value);
            }

            // The local function is passed in directly; each time the policy runs it, it reads the
            // same captured _weights.
            var result = await ((AsyncPolicy)DefaultPolicy).ExecuteAsync(ExecuteAsync);

            return result;
        }

        #endregion
        
        #region GetSteps

        public static async Task<RecommendationSteps> GetSteps(IFenrevioApiService api, bool force = false)
        {
            var result = await ((AsyncPolicy)DefaultPolicy).ExecuteAsync(async () => {
                return await api.Service.GetStepsRecommendations();
            });

            return result;
        }

        #endregion
        
        #region GetWater

        /// <summary>
        /// Like the other typed calls, the service result is returned as is.
        /// </summary>
        public static async Task<RecommendationWater> GetWater(IFenrevioApiService api, bool force = false)
        {
            var result = await ((AsyncPolicy)DefaultPolicy).ExecuteAsync(async () => {
                return await api.Service.GetWaterRecommendations();
            });

            return result;
        }

        #endregion
    }
}
