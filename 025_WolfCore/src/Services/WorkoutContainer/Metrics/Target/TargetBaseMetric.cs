using System;
using Wolf.Core.Resources;
using Pelrenia.Core;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;
using MvvmCross.Platform;

namespace Wolf.Core.Services.WorkoutContainer.Metrics.Target
{
	/// <summary>
	/// Base for workout metrics that compare a live reading against a target that changes over
	/// workout time. The constructor subscribes to current-time changes and passes each new time to
	/// the subclass's UpdateTargetValueIfNeeded. The property setters react only when a value
	/// actually changes: a new target refreshes the labels and icon, and a new reading refreshes
	/// the icon. Dispose ends the time subscription before the base disposes.
	/// </summary>
	public abstract class TargetBaseMetric : MetricBase
	{
		private double _targetValue;
		private double _currentValue;
		private readonly ICurrentTimeFacade currentTimeFacade;
		private IDisposable secondsMetricSubscription;


		protected double TargetValue
		{
			get => _targetValue;
			set
			{
				if (!value.Equals(_targetValue))
				{
					_targetValue = value;
					SetLabels();
					UpdateIconIfNecessary();
				}
			}
		}

		protected double CurrentValue
		{
			get => _currentValue;
			set
			{
				if (_currentValue != value)
				{
					_currentValue = value;
					UpdateIconIfNecessary();
				}
			}
		}

		protected string TargetString => AppStrings.target_value;

		protected TargetBaseMetric(IWorkoutContainer workoutContainer) : base(workoutContainer)
		{
			currentTimeFacade = Mvx.Resolve<ICurrentTimeFacade>();
			// When no time facade is resolved, no subscription is made and the target only changes
			// through direct calls.
			if (currentTimeFacade != null)
			{
				secondsMetricSubscription = currentTimeFacade.ObserveCurrentTimeChanges()
				                                             .SubscribeWithErrorLogging(x => HandleTimeChange(x.Current));
			}
		}

		private void HandleTimeChange(double at) => UpdateTargetValueIfNeeded(at);

		/// <summary>
		/// A reading below the target gives setup_2, and a reading at or above it gives setup. If
		/// either value is NaN, both comparisons fail and the icon is left as it was.
		/// </summary>
		private void UpdateIconIfNecessary()
		{
			if (CurrentValue < TargetValue)
			{
				HudIcon = Icon = IconType.setup_2;
			}
			else if (CurrentValue >= TargetValue)
			{
				HudIcon = Icon = IconType.setup;
			}
		}

		public override void Dispose()
		{
			secondsMetricSubscription?.Dispose();
			// The field is nulled so that a second Dispose does not dispose the subscription
			// again.
			secondsMetricSubscription = null;
			base.Dispose();
		}

		public abstract void UpdateTargetValueIfNeeded(double at);
	}
}
