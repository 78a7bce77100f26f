/*
 * Describes the calorie goal for display: an integer formatter and a calories-burned label, the
 * same in metric and imperial units.
 */
using fenreVio.Formatters;
using Wolf.Core.Resources;

namespace Wolf.Core.Models
{
    public class CaloriesGoalInfo : IGoalInfo
    {
        public GoalInfoType Type => GoalInfoType.Calories;

        public bool IsMetric { get; set; }

        public IValueFormatter Formatter => ValueFormatters.IntegerFormatter;

        public string Label => AppStrings.CALORIES_BURNED;

        public string Title => AppStrings.calories;
    }
}
