/*
 * Describes the average-pace goal for display: a seconds formatter, plus a minutes-per-kilometer
 * or minutes-per-mile label chosen by IsMetric.
 */
using fenreVio.Formatters;
using Wolf.Core.Resources;

namespace Wolf.Core.Models
{
    public class AveragePaceGoalInfo : IGoalInfo
    {
        public GoalInfoType Type => GoalInfoType.AveragePace;

        public bool IsMetric { get; set; }

        public IValueFormatter Formatter => ValueFormatters.SecondsFormatter;

        public string Label => IsMetric ? AppStrings.minutes_per_kilometer : AppStrings.minutes_per_mile;

        public string Title => AppStrings.average_pace;
    }
}
