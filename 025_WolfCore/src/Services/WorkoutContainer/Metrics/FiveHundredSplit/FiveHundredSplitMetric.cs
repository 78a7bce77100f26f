/*
 * Shows the 500 split as a whole number, reading the split-change list from the current state
 * stats and refreshing on FiveHundredSplit changes. The value itself comes from the SetValues
 * inherited from FiveHundredMetricBase.
 */
using Shire.Core.FitPro.Console;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.FiveHundredSplit {
    public class FiveHundredSplitMetric : FiveHundredMetricBase {
        protected override int DecimalDigits => 0;

        protected override System.Collections.Generic.List<System.Tuple<double,double>> Stat => CurrentStateStats.FiveHundredSplitChanges;

        public override IconType Icon => IconType.Pace;
        
        protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.FiveHundredSplit;

        public FiveHundredSplitMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) {}

        protected override void SetLabels() {
            Label = AppStrings.flipper_five_hundred_split;
            SubtitleLabel = AppStrings.flipper_five_hundred_split;
            // The unit string goes through ReformatSlashes before display. Label and subtitle
            // share one resource string.
            UnitLabel = ReformatSlashes(AppStrings.fivehundredunit);
        }
    }
}
