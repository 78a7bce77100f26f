/*
 * Describes a daily goal that extends Goal with a category sent as its enum name, a list of goals
 * and the user's own goal; GetGoals fetches all of them through the inherited DefaultPolicy.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class DailyGoal : Goal
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public Categories Category { get; set; }
        public List<Goal> Goals { get; set; }
        public Goal MyGoal { get; set; }

        public static async Task<List<DailyGoal>> GetGoals(IFenrevioApiService api)
        {
            var ret = await DefaultPolicy.ExecuteAsync<List<DailyGoal>>(async () =>
            {
                return await api.Service.GetDailyGoals();
            });
            return ret;

        }
    }
}
