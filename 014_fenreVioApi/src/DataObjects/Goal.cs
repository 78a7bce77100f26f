/*
 * Describes one goal, with its category, type, target and current value, and sends it to the
 * server with SetGoals, which returns the resulting list of DailyGoal objects.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Refit;
using System.Runtime.Serialization;

using Akavache;
using System.Threading.Tasks;
using System;




namespace fenreVio.Api.DataObjects
{
    public class Goal : WebDataObject
    {
        /// <summary>
        /// Type is written with StringEnumConverter, which uses these EnumMember values, e.g.
        /// ElevationGain is sent as "elevation_gain".
        /// </summary>
        public enum GoalType
        {
            [EnumMember (Value = "meters")]                 Meters,
            [EnumMember (Value = "calories_consumed")]      CaloriesConsumed,
            [EnumMember (Value = "calories_burned")]        CaloriesBurned,
            [EnumMember (Value = "steps")]                  Steps,
            [EnumMember (Value = "elevation_gain")]         ElevationGain,
            [EnumMember (Value = "average_watts")]          AverageWatts,
            [EnumMember (Value = "average_speed")]          AverageSpeed,
            [EnumMember (Value = "time")]                   Time,
            [EnumMember (Value = "average_pace")]           AveragePace,
            [EnumMember (Value = "workout_calorie_burn")]   WorkoutCalorieBurn,
            [EnumMember (Value = "net_calories")]           NetCalories,
            [EnumMember (Value = "sleep_time")]             SleepTime
        }
        /// <summary>
        /// Category uses the same conversion, so Nutrition is sent as "nutrition".
        /// </summary>
        public enum Categories
        {
            [EnumMember (Value = "activity")]   Activity,
            [EnumMember (Value = "nutrition")]  Nutrition,
            [EnumMember (Value = "sleep")]      Sleep
        }
        
        [JsonConverter( typeof(StringEnumConverter) )]
        public Categories Category { get; set; }

        [JsonConverter( typeof(StringEnumConverter) )]
        public GoalType Type { get; set; }

        /// <summary>
        /// Target and Current are ints, so the server receives whole numbers for every goal type.
        /// </summary>
        public int Target { get; set; }
        public int Current { get; set; } 

        /// <summary>
        /// Sends this goal to the server to be updated
        /// </summary>
        public async Task<List<DailyGoal>> SetGoals( IFenrevioApiService api )
        {
            // Posts the whole goal, Current included, and returns the list the server sends back;
            // failures that DefaultPolicy does not absorb reach the caller.
            return await DefaultPolicy.ExecuteAsync(async () => await api.Service.SetDailyGoals(this));
        }
    }
}
