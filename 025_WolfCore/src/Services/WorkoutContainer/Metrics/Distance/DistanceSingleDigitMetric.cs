/*
 * Total distance in kilometers or miles shown with one decimal place.
 */
namespace Wolf.Core.Services.WorkoutContainer.Metrics.Distance
{
	public class DistanceSingleDigitMetric : DistanceMetricBase
	{
		protected override int DecimalDigits => 1;

		public DistanceSingleDigitMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
		}
	}
}
