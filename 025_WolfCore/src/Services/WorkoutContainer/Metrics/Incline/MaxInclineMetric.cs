using fenreVio.Collections;
using MoreLinq;
using static Shire.Core.FitPro.Console.MetricChange;
using System.Linq;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Incline
{
    /// <summary>
    /// Highest incline seen so far in the recorded grade changes.
    /// </summary>
    public class MaxInclineMetric : InclineMetricBase
    {
        public override IconType Icon { get { return IconType.MaxIncline; } }
        protected override MetricType MetricTarget { get { return MetricType.grade; } }

        public MaxInclineMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) { }

        protected override void SetLabels()
        {
            Label = AppStrings.flipper_max_incline;
            SubtitleLabel = AppStrings.max;
            UnitLabel = AppStrings.percent;
        }

        /// <summary>
        /// Returns early, keeping the previous Metric, when there are no stats or no grade changes;
        /// MaxBy needs a non-empty sequence.
        /// </summary>
        protected override void SetValues(double? value = null)
        {
            if (CheckIfCurrentStateStatsIsNull() || CurrentStateStats.GradeChanges.CountSafe() < 1) { return; }

            // Item2 holds the grade value of each change.
            double metricValue = CurrentStateStats.GradeChanges.MaxBy(x => x.Item2).Item2;

            Metric = MetricString(metricValue);
        }
    }
}
