/*
 * Distance-left display in kilometers or miles shown with one decimal place.
 */
namespace Wolf.Core.Services.WorkoutContainer.Metrics.Distance
{
	public class DistanceRemainingSingleDigitMetric : DistanceRemainingMetricBase
	{
		protected override int DecimalDigits => 1;

		public DistanceRemainingSingleDigitMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
		}
	}
}
