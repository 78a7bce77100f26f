using fenreVio.Collections;
using MoreLinq;
using static Shire.Core.FitPro.Console.MetricChange;
using System.Linq;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.HeartRate
{
    /// <summary>
    /// Highest pulse recorded during the workout.
    /// </summary>
    public class MaxHeartRateMetric : HeartRateMetricBase
    {
        public override IconType Icon { get { return IconType.MaxHeartRate; } }
        protected override MetricType MetricTarget { get { return MetricType.hr; } }

        public MaxHeartRateMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) { }

        protected override void SetLabels()
        {
            Label = AppStrings.flipper_max_heart_rate;
            SubtitleLabel = AppStrings.max;
            UnitLabel = AppStrings.bpm;
        }

        /// <summary>
        /// Returns early when there are no stats or no pulse changes, since MaxBy needs at least
        /// one element.
        /// </summary>
        protected override void SetValues(double? value = null)
        {
            if (CheckIfCurrentStateStatsIsNull() || CurrentStateStats.PulseChanges.CountSafe() < 1) { return; }

            // Item2 holds the pulse value of each change.
            double maxHR = CurrentStateStats.PulseChanges.MaxBy(x => x.Item2).Item2;

            Metric = MetricString(maxHR);
        }
    }
}
