/*
 * Shows the total distance in whole meters whatever unit system the container uses, taking a
 * passed value first, then the console's latest distance, then 0.
 */
using Shire.Core.FitPro.Console;
using UnitConversion;
using Wolf.Core.Resources;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Distance
{
	public class DistanceInMetersMetric : MetricBase
	{
		public override IconType Icon => IconType.Distance;
		protected override MetricChange.MetricType MetricTarget => MetricChange.MetricType.DistanceMeters;

		protected override int DecimalDigits => 0;

		public DistanceInMetersMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
		}

		protected override void SetLabels()
		{
			this.Label = AppStrings.distance;
			this.SubtitleLabel = this.Label;
			this.UnitLabel = AppStrings.m;
			this.ExtendedLabel = AppStrings.m_completed;
		}

		protected override void SetValues(double? value = null)
		{
			// A value passed in by the caller is used as is. The console is read only when none is
			// given, and 0 is used when the console has no reading.
			var meters = value ?? this.workoutContainer?.Console?.LatestBasicInfo?.DistanceMeters ?? 0;
			var distance = UnitUtil.EnsureMeters(DistanceUnit.Meters, meters, 3);
			this.Metric = this.MetricString(distance);
		}

		protected override void UpdatePhoneLabel()
		{
			this.PhoneLabel = AppStrings.METERS;
		}
	}
}
