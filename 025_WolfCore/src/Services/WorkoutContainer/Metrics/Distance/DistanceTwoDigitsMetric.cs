/*
 * Total distance with two decimal places, the same count its base class already uses.
 */
namespace Wolf.Core.Services.WorkoutContainer.Metrics.Distance
{
	public class DistanceTwoDigitsMetric : DistanceMetricBase
	{
		protected override int DecimalDigits => 2;

		public DistanceTwoDigitsMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
		}
	}
}
