/*
 * Describes one goal: its type, unit system, title, label and value formatter.
 */
using fenreVio.Formatters;

namespace Wolf.Core.Models
{
    public interface IGoalInfo
    {
        GoalInfoType Type { get; }

        bool IsMetric { get; }

        string Title { get; }

        string Label { get; }

        IValueFormatter Formatter { get; }
    }
}
