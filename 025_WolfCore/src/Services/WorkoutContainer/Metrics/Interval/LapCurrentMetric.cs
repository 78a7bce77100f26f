/*
 * Current-interval number display that uses the lap text, trimmed and upper-cased, as its unit
 * label.
 */
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Interval
{
	public class LapCurrentMetric : IntervalCountMetric
	{
		protected override string UnitLabelString => AppStrings.lap.Trim().ToUpper();

		public LapCurrentMetric(IWorkoutContainer workoutContainer, double intervalSize, IntervalType type) : base(workoutContainer, intervalSize, type)
		{
		}
	}
}
