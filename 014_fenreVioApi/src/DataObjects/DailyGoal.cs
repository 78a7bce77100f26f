/*
 * Extends Goal with a category, a list of goals and the user's own goal. It loads all daily goals
 * from the service in one uncached call through DefaultPolicy.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace fenreVio.Api.DataObjects
{
    public class DailyGoal : Goal
    {
        /// <summary>
        /// Serialized as the enum member's name string rather than its numeric value.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public Goal.Categories Category { get; set; }

        public List<Goal> Goals { get; set; }

        public Goal MyGoal { get; set; }

        public static async Task<List<DailyGoal>> GetGoals(IFenrevioApiService api)
        {
            return await DefaultPolicy.ExecuteAsync(async () => {
                return await api.Service.GetDailyGoals().ConfigureAwait(false);
            }).ConfigureAwait(false);
        }
    }
}
