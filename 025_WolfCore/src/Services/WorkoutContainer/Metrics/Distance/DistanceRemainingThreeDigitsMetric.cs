/*
 * Distance-left display in kilometers or miles shown with three decimal places.
 */
namespace Wolf.Core.Services.WorkoutContainer.Metrics.Distance
{
	public class DistanceRemainingThreeDigitsMetric : DistanceRemainingMetricBase
	{
		protected override int DecimalDigits => 3;

		public DistanceRemainingThreeDigitsMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
		}
	}
}
