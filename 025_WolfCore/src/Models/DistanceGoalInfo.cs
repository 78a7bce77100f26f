/*
 * Describes the route-distance goal for display: a decimal formatter and a kilometers or miles
 * label chosen by IsMetric.
 */
using fenreVio.Formatters;
using Wolf.Core.Resources;

namespace Wolf.Core.Models
{
    public class DistanceGoalInfo : IGoalInfo
    {
        public bool IsMetric { get; set; }

        public GoalInfoType Type => GoalInfoType.Distance;

        public IValueFormatter Formatter => ValueFormatters.DecimalFormatter;

        public string Label => IsMetric ? AppStrings.KILOMETERS : AppStrings.MILES;

        public string Title => AppStrings.route_distance;
    }
}
