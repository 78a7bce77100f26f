/*
 * Total distance in kilometers or miles shown with three decimal places.
 */
namespace Wolf.Core.Services.WorkoutContainer.Metrics.Distance
{
	public class DistanceThreeDigitsMetric : DistanceMetricBase
	{
		protected override int DecimalDigits => 3;

		public DistanceThreeDigitsMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
		}
	}
}
