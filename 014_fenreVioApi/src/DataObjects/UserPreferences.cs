/*
 * Holds a user's fitness and diet preferences as single strings and string arrays. The three
 * single-value strings are left out of the JSON when they are null or empty.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace fenreVio.Api.DataObjects
{
    public class UserPreferences : WebDataObject
    {
        public string FitnessGoal { get; set; }

        /// <summary>
        /// Json.NET finds this by its ShouldSerialize-plus-property name: null or "" omits
        /// FitnessGoal. The string arrays below have no such method, so this rule never drops them.
        /// </summary>
        public bool ShouldSerializeFitnessGoal()
        {
            return !string.IsNullOrEmpty(FitnessGoal);
        }

        public string FitnessLevel { get; set; }

        public bool ShouldSerializeFitnessLevel()
        {
            return !string.IsNullOrEmpty(FitnessLevel);
        }

        public string Diet { get; set; }

        public bool ShouldSerializeDiet()
        {
            return !string.IsNullOrEmpty(Diet);
        }

        public string[] TargetAreas { get; set; }

        public string[] Equipment { get; set; }

        public string[] WorkoutTypes { get; set; }

        public string[] Meat { get; set; }

        public string[] Cuisines { get; set; }

        public string[] Allergies { get; set; }
    }
}
