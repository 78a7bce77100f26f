/*
 * Base for calorie metrics that sets DecimalDigits to zero for every calorie metric derived from
 * it.
 */
namespace Wolf.Core.Services.WorkoutContainer.Metrics.Calories
{
    public abstract class CaloriesMetricBase : MetricBase
    {
        protected override int DecimalDigits => 0;
        public CaloriesMetricBase(IWorkoutContainer workoutContainer) : base(workoutContainer)
        {

        }
    }
}
