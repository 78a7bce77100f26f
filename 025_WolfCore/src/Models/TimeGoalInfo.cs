/*
 * Describes the time goal for display: a seconds formatter and a time-elapsed label, the same in
 * metric and imperial units.
 */
using fenreVio.Formatters;
using Wolf.Core.Resources;

namespace Wolf.Core.Models
{
    public class TimeGoalInfo : IGoalInfo
    {
        public GoalInfoType Type => GoalInfoType.Time;

        public bool IsMetric { get; set; }

        public IValueFormatter Formatter => ValueFormatters.SecondsFormatter;

        public string Label => AppStrings.TIME_ELAPSED;

        public string Title => AppStrings.time;
    }
}
