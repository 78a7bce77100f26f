/*
 * Base for total-distance displays that switch between kilometers and miles on the container's
 * IsMetric flag, for the labels, the phone label and the converted value alike, with
 * ShouldTruncateValue set. Subclasses only change the number of decimal places.
 */
using System;
using Shire.Core.FitPro.Console;
using UnitConversion;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Distance
{
	public abstract class DistanceMetricBase : MetricBase
	{
		public override IconType Icon => IconType.Distance;
		protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.DistanceMeters;

		protected override int DecimalDigits => 2;
		protected override bool ShouldTruncateValue => true;

		protected DistanceMetricBase(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
		}

		protected override void SetLabels()
		{
			this.Label = AppStrings.distance;
			this.SubtitleLabel = this.Label;
			this.UnitLabel = this.workoutContainer.IsMetric ? AppStrings.km : AppStrings.mi;
			this.ExtendedLabel = this.workoutContainer.IsMetric ? AppStrings.km_completed : AppStrings.miles_completed;
		}

		protected override void UpdatePhoneLabel()
		{
			this.PhoneLabel = this.workoutContainer.IsMetric ? AppStrings.KILOMETERS : AppStrings.MILES;
		}

		protected override void SetValues(double? value = null)
		{
			var meters = value ?? this.workoutContainer?.Console?.LatestBasicInfo?.DistanceMeters ?? 0;
			// Meters are converted for display, so 2500 m becomes 2.5 km when metric. The unit
			// must match the labels chosen in SetLabels, which read the same flag.
			var distance = this.workoutContainer.IsMetric ? UnitUtil.EnsureKilometers(DistanceUnit.Meters, meters, 3) : UnitUtil.EnsureMiles(
				DistanceUnit.Meters, meters, 3
			);
			this.Metric = this.MetricString(distance);
		}
	}
}
