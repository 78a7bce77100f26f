/*
 * Shows the average incline over the elapsed seconds from the current state's stats, in degrees on
 * recline machines and in percent otherwise.
 */
using static Shire.Core.FitPro.Console.MetricChange;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Incline
{
    public class AverageInclineMetric : InclineMetricBase
    {
        public override IconType Icon { get { return IconType.AverageIncline; } }
        protected override MetricType MetricTarget { get { return MetricType.avg_grade; } }

        public AverageInclineMetric(IWorkoutContainer workoutContainer) : base(workoutContainer) { }

        protected override void SetLabels()
        {
            Label = AppStrings.flipper_avg_incline;
            SubtitleLabel = AppStrings.hud_average;
            UnitLabel = AppStrings.percent;
            // This assignment replaces the percent set just above, so the unit depends only on the
            // machine type; a null anywhere in the console chain compares unequal and gives
            // percent.
            UnitLabel = (workoutContainer?.Console?.ConsoleInfo?.MachineType == Pelrenia.Core.ConsoleType.Recline)
                ? AppStrings.degrees
                : AppStrings.percent;
        }

        protected override void SetValues(double? value = null)
        {
            if (CheckIfCurrentStateStatsIsNull()) { return; }

            double metricValue = CurrentStateStats.GetAverageGrade(TimeSeconds);

            Metric = MetricString(metricValue);
        }
    }
}
