/*
 * Shows the calories burned as the second item of the latest entry in the current state's calorie
 * change list. It shows "0" when warm-up or cool-down makes the value unavailable, when the state
 * stats are missing, or when no change has been recorded yet.
 */
using Shire.Core.FitPro.Console;
using Shire.Core.Util.Units;
using Wolf.Core.Resources;
using Wolf.Core.Util;
using System.Linq;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Calories
{
	public class CaloriesBurnedMetric : CaloriesMetricBase
	{
		public override IconType Icon => IconType.CaloriesBurned;
		protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.Calories;

		public CaloriesBurnedMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
		}

		protected override void SetLabels()
		{
			this.Label = AppStrings.flipper_calories_burned;
			this.SubtitleLabel = AppStrings.flipper_calories_burned;
		}

		protected override void UpdateMediumLabel()
		{
			this.MediumLabel = this.Label;
		}

		protected override void SetValues(double? value = null)
		{
			if (WarmupCooldownValueNotAvailable())
			{
				this.Metric = "0";
				return;
			}
			if (CheckIfCurrentStateStatsIsNull() || this.CurrentStateStats.CalorieChanges.Count == 0)
			{
				this.Metric = "0";
				return;
			}

			// The empty-list check above means an entry exists here, but the null-conditionals
			// still fall back to 0.
			var calories = this.CurrentStateStats?.CalorieChanges?.LastOrDefault()?.Item2 ?? 0;
			this.Metric = this.MetricString(calories);
		}
	}
}
