using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Wolf.Core.Resources;
using Shire.Core.Services.Playback;
using static fenreVio.Api.DataObjects.Workout;
using fenreVio.Collections;
using Pelrenia.Core;
using Pelrenia.Core.Facades;
using MvvmCross.Platform;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Target
{
	/// <summary>
	/// Target metric for pedal cadence. It takes RPM targets from the workout's controls, reads the
	/// current RPM from the latest recorded change, and listens to RPM changes through the RPM
	/// facade.
	/// </summary>
	public class TargetRPMMetric : TargetBaseMetric
	{
		protected readonly ControlsTracking RpmControlsTracking;

		protected override FitnessValue MetricTarget => FitnessValue.Rpm;

		protected override int DecimalDigits => 0;

		public override System.Collections.Generic.IList<FitnessValue> RequiredFitnessValues =>
			new System.Collections.Generic.List<FitnessValue> { FitnessValue.Rpm };

		public TargetRPMMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
			// The workout's dedicated TargetRPMControls list is preferred. Otherwise the general
			// controls are filtered to the Rpm type and sorted by time. A null container or
			// workout leaves rpmControls null.
			var rpmControls = workoutContainer?.Workout?.TargetRPMControls ??
			                  workoutContainer?.Workout?.Controls
			                                   .Where(c => c.Type == Control.ControlType.Rpm)
			                                   .OrderBy(c => c.At).ToList();

			// Without controls, RpmControlsTracking stays null, and UpdateTargetValueIfNeeded then
			// returns without changing the target.
			if (!rpmControls.IsNullOrEmpty())
			{
				RpmControlsTracking = new ControlsTracking(rpmControls);
			}

			// The target is seeded from the control at time 0, before any time update arrives.
			SetStartingTargetValue();
		}

		private void SetStartingTargetValue() => UpdateTargetValueIfNeeded(0);

		protected override void SetLabels()
		{
			// A target of zero or less counts as no target: the label switches to the no-target
			// text and Target is empty.
			Label = TargetValue <= 0 ? AppStrings.no_target_rpm : AppStrings.target_rpm;
			Target = TargetValue <= 0 ? "" : string.Format(TargetString, MetricString(TargetValue));
		}

		protected override Task SetValues(double? value = null)
		{
			var dummyTask = Task.FromResult(0);

			// With no stats or no RPM changes, Metric and CurrentValue keep their previous values.
			if (CheckIfCurrentStateStatsIsNull() || CurrentStateStats.RpmChanges.Count < 1)
			{
				return dummyTask;
			}

			// When Last is null, the reading falls back to 0.
			double currentRpm = CurrentStateStats.RpmChanges.Last?.Value ?? 0;
			Metric = MetricString(currentRpm);
			CurrentValue = currentRpm;

			return dummyTask;
		}

		public override void UpdateTargetValueIfNeeded(double at)
		{
			if (RpmControlsTracking == null)
				return;

			// The target becomes the value of the control that the tracker returns for this time.
			double controlValue = RpmControlsTracking.FindControlNearestToTime(at).Value;
			TargetValue = controlValue;
			// SetLabels runs even when the target did not change, because the setter only
			// refreshes labels on a change.
			SetLabels();
		}

		protected override IObservable<FitnessValueChange<double>> ObserveMetricChanges()
		{
			// The facade is resolved on each call, and every RPM change is mapped to a
			// FitnessValueChange with its type and its old and new values.
			IRpmFacade rpmFacade = Mvx.Resolve<IRpmFacade>();
			return rpmFacade.ObserveRpmChanges()
			                .Select(x => new FitnessValueChange<double>(x.Type, x.Old, x.Current));
		}
	}
}
