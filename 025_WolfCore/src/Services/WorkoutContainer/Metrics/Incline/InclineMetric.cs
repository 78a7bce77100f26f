/*
 * Shows the current incline, taken from a value passed to SetValues or else from the console's
 * latest basic info, and uses the label with units as its compact label.
 */
using static Shire.Core.FitPro.Console.MetricChange;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Incline
{
    public class InclineMetric : InclineMetricBase
    {
        public override IconType Icon { get { return IconType.Incline; } }
        protected override MetricType MetricTarget { get { return MetricType.grade; } }

        public InclineMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) { }

        protected override void SetLabels()
        {
            Label = AppStrings.flipper_incline;
            SubtitleLabel = AppStrings.current;
            // A null console, info or machine type makes the comparison false, so percent is the
            // default unit.
            UnitLabel = (workoutContainer?.Console?.ConsoleInfo?.MachineType == Pelrenia.Core.ConsoleType.Recline)
                ? AppStrings.degrees
                : AppStrings.percent;
        }

        protected override void UpdateCompactLabel()
        {
            CompactLabel = LabelWithUnits;
        }

        protected override void SetValues(double? value = null)
        {
            // If there is no passed value and any link in the chain is null, the metric shows 0.
            double metricValue = value ?? workoutContainer?.Console?.LatestBasicInfo?.Grade ?? 0;

            Metric = MetricString(metricValue);
        }
    }
}
