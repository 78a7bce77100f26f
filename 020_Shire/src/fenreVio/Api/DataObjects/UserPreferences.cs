/*
 * User preferences sent to the server. FitnessGoal, FitnessLevel and Diet are left out of the JSON
 * when null or empty, through Json.NET's ShouldSerialize convention. The array properties have no
 * such check.
 */
namespace fenreVio.Api.DataObjects
{
    public class UserPreferences : WebDataObject
    {
        public string FitnessGoal { get; set; }

        /// <summary>
        /// Json.NET calls ShouldSerialize followed by the property name before writing the matching
        /// property, and skips it on false.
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
