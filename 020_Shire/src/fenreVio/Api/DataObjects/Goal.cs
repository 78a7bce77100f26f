/*
 * Describes a daily goal by category, type, target and current value, and sends it to the
 * daily-goals endpoint, which answers with a list of DailyGoal objects. Category and Type
 * serialize through StringEnumConverter, so EnumMember names such as "calories_burned" or
 * "nutrition" are what the server sees.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Polly;

namespace fenreVio.Api.DataObjects
{
    public class Goal : WebDataObject
    {
        /// <summary>
        /// Each value names what Target and Current measure, and both are stored as whole numbers.
        /// </summary>
        public enum GoalType
        {
            [EnumMember(Value = "meters")] Meters,
            [EnumMember(Value = "calories_consumed")] CaloriesConsumed,
            [EnumMember(Value = "calories_burned")] CaloriesBurned,
            [EnumMember(Value = "steps")] Steps,
            [EnumMember(Value = "elevation_gain")] ElevationGain,
            [EnumMember(Value = "average_watts")] AverageWatts,
            [EnumMember(Value = "average_speed")] AverageSpeed,
            [EnumMember(Value = "time")] Time,
            [EnumMember(Value = "average_pace")] AveragePace,
            [EnumMember(Value = "workout_calorie_burn")] WorkoutCalorieBurn,
            [EnumMember(Value = "net_calories")] NetCalories,
            [EnumMember(Value = "sleep_time")] SleepTime

        }

        public enum Categories
        {
            [EnumMember(Value = "activity")] Activity,
            [EnumMember(Value = "nutrition")] Nutrition,
            [EnumMember(Value = "sleep")] Sleep
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public Categories Category { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public GoalType Type { get; set; }
        public int Target { get; set; }
        public int Current { get; set; }

        /// <summary>
        /// Only this one goal is posted; the reply is the list the endpoint returns, fetched under
        /// the shared retry policy with no caching.
        /// </summary>
        public async Task<List<DailyGoal>> SetGoals(IFenrevioApiService api)
        {
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.SetDailyGoals(this));
        }
    }
}
