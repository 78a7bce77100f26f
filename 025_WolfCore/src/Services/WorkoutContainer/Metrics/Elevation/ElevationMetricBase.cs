/*
 * Gives elevation displays no decimals for values of 100 or more and one decimal below that, so
 * 150 shows none and 99.5 shows one.
 */
using Shire.Core.FitPro.Console;
using Shire.Core.Util.Units;
using Wolf.Core.Resources;
using Wolf.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Elevation
{
	public abstract class ElevationMetricBase : MetricBase
	{
		protected override int DecimalDigits => this.MetricValue >= 100 ? 0 : 1;

		public ElevationMetricBase(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
		}
	}
}
