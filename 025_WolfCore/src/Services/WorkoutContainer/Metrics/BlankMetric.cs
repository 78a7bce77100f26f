/*
 * Supplies an empty placeholder metric with no icon and no metric target. Its display string is
 * empty, and its SetValues does nothing, so incoming values never change what it shows.
 */
namespace Wolf.Core.Services.WorkoutContainer.Metrics
{
    public class BlankMetric : MetricBase
    {
        public override IconType Icon {  get { return IconType.None; } }

		protected override Shire.Core.FitPro.Console.MetricChange.MetricType MetricTarget
        {
            get
            {
                return Shire.Core.FitPro.Console.MetricChange.MetricType.None;
            }
        }

        public BlankMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {

        }

        protected override void SetLabels()
        {
            Metric = "";
        }

        protected override void SetValues(double? value = null) { }

    }
}
