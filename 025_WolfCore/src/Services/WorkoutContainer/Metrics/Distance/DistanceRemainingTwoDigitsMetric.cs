/*
 * Distance-left display with two decimal places, the same count its base class already uses.
 */
namespace Wolf.Core.Services.WorkoutContainer.Metrics.Distance
{
	public class DistanceRemainingTwoDigitsMetric : DistanceRemainingMetricBase
	{
		protected override int DecimalDigits => 2;

		public DistanceRemainingTwoDigitsMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
		}
	}
}
