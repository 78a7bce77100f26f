/*
 * Drives equipment settings from a workout's timeline of controls as a console metric advances.
 * The constructor subscribes to the console's metric stream for the chosen target. Each matching
 * value is stored, and UpdateControls picks the last due control of each type and runs the
 * decorators on it. It turns the control into an equipment value, skipped when the console already
 * reports it, and sends them together in one SetValues call. The value is then re-emitted on
 * WhenTargetMetricChanged. A loading stream suppresses sending, ResetToLatest clears user
 * overrides and resends, and Dispose ends both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using static fenreVio.Api.DataObjects.Workout;
using fenreVio.Collections;
using fenreVio.Logger;
using fenreVio.Mathematics;
using MathNet.Numerics;
using MoreLinq;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Services.Playback.Decorators;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Units;
using UnitConversion;
using fenreVio.Api.DataObjects;
using Pelrenia.Core.Util;
using Control = fenreVio.Api.DataObjects.Workout.Control;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.Services.Playback {
	public class ControlAdapter : IControlAdapter {
		private readonly FenreVioProConsole console;
		private readonly List<Control> controls;
		private readonly List<IControlDecorator> decorators;

		private readonly double minResistance;
		private readonly double maxResistance;

		/// <summary>
		///     Whenever the video is loading true is emitted, Whenever it sets to false
		///     its assumed that the video has completed loading
		/// </summary>
		private readonly IObservable<bool> whenIsLoadingChanged;

		private bool videoIsLoading;

		protected double latestTargetValue;

		/// <summary>
		///     Used to hook up to target events that come from FitProConsole
		/// </summary>
		private IDisposable targetSubscriber;

		private IDisposable isLoadingSub;

		public DateTime LastProgramInclineChange { get; protected set; }

		public DateTime LastProgramResistanceChange { get; protected set; }

		public DateTime LastProgramSpeedChange { get; protected set; }

		public DateTime LastProgramGearChange { get; protected set; }

		protected readonly Subject<double> _whenTargetMetricChanged = new Subject<double>();

		public IObservable<double> WhenTargetMetricChanged => _whenTargetMetricChanged;

		/// <summary>
		///     Sends the controls as the console's metric for <paramref name="target"/> advances, within
		///     the console's resistance range, through the decorators; nothing is sent while the video
		///     is loading.
		/// </summary>
		public ControlAdapter(TargetType target, List<Control> controls, FenreVioProConsole console, List<IControlDecorator> decorators, IObservable<bool> whenIsLoadingChanged = null) {
			this.console = console;
			this.controls = controls ?? new List<Control>();
			this.decorators = decorators ?? new List<IControlDecorator>();
			this.whenIsLoadingChanged = whenIsLoadingChanged;
			// Read once here, so later changes to the console's resistance range are not picked
			// up.
			minResistance = console?.ConsoleInfo?.MinResistanceLevel ?? 1;
			maxResistance = console?.ConsoleInfo?.MaxResistanceLevel ?? 1;
			isLoadingSub = whenIsLoadingChanged?.SubscribeWithErrorLogging(OnIsLoadingChanged);
			SetupTargetSubscriber(target);
		}

		public ControlAdapter(TargetType target, WorkoutCategory category, List<Control> controls, FenreVioProConsole console, List<IControlDecorator> decorators, IObservable<bool> whenIsLoadingChanged = null)
			: this(target, controls, console, decorators, whenIsLoadingChanged) {
		}

		/// <summary>
		/// A target without an entry here matches no metric of its own, so only the one-second time
		/// event in CreateTargetSubscriber drives its controls.
		/// </summary>
		readonly Dictionary<TargetType, MetricChange.MetricType> TargetToMetric = new Dictionary<TargetType, MetricChange.MetricType> {
			{ TargetType.Speed, MetricChange.MetricType.Kph },
			{ TargetType.Resistance, MetricChange.MetricType.Resistance },
			{ TargetType.Incline, MetricChange.MetricType.Grade },
			{ TargetType.Wattage, MetricChange.MetricType.Watts },
			{ TargetType.HeartRate, MetricChange.MetricType.HeartRate },
			{ TargetType.Seconds, MetricChange.MetricType.TimeSeconds },
			{ TargetType.Meters, MetricChange.MetricType.DistanceMeters },
			{ TargetType.Calories, MetricChange.MetricType.Calories },
		};

		/// <summary>
		///     Sets up a subscription to the FitProConsole to listen for metric change events
		///     for the specified target type.
		/// </summary>
		/// <param name="workoutTargetType">The target type.</param>
		protected void SetupTargetSubscriber(TargetType workoutTargetType) {
			targetSubscriber?.Dispose();
			targetSubscriber = CreateTargetSubscriber(workoutTargetType);
		}

		protected virtual IDisposable CreateTargetSubscriber(TargetType target) {
			// Besides the target's own metric, a TimeSeconds event whose value is almost 1.0 also
			// passes, whatever the target. With no console or no metric stream the result is null,
			// and this path never sends anything.
			return console?.WhenMetricChanged?
				.Where(x => x != null && ((TargetToMetric.ContainsKey(target) && x.Metric == this.TargetToMetric[target]) || (x.Metric == MetricChange.MetricType.TimeSeconds && x.Current.AlmostEqual(1.0))))?
				.SubscribeWithErrorLogging(x => {
					var target_metric_value = x.Current;
					// Stored before updating so ResetToLatest can replay the same position. The
					// value is emitted only after the controls are sent.
					latestTargetValue = target_metric_value;
					UpdateControls(target_metric_value, null, true);
					_whenTargetMetricChanged.OnNext(target_metric_value);
				});
		}

		public virtual void Dispose() {
			isLoadingSub?.Dispose();
			isLoadingSub = null;

			targetSubscriber?.Dispose();
			targetSubscriber = null;
		}

		public virtual void ResetToLatest(IEnumerable<Control.ControlType> excludeTypes = null) {
			// Passing false resends controls already sent. Before any metric event the stored
			// value is 0, so only controls at or before 0 qualify.
			controls.ForEach(c => c.OverriddenByUser = false);
			UpdateControls(latestTargetValue, excludeTypes, false);
		}

		protected virtual void UpdateControls(double at, IEnumerable<Control.ControlType> excludeTypes, bool ignoreSentValues) {
			var list = controls.GroupBy(c => c.Type).ToList();
			var controls_to_execute = new List<Control>();
			foreach (var b in list) {
				if (excludeTypes != null && excludeTypes.Contains(b.Key)) {
					continue;
				}
				// Takes the last qualifying control in list order. For example, incline controls
				// at 0, 60 and 120 with at = 90 give the one at 60 when the list is sorted by At.
				// With ignoreSentValues set, a control that was already sent is dropped.
				var c2 = b?.LastOrDefault(c => c.At <= at);
				if (c2 != null && !(c2.HasBeenSent && ignoreSentValues)) {
					controls_to_execute.Add(c2);
				}
			}
			// Returning here marks nothing as sent, so the same controls are picked again on the
			// next metric event. The end of loading does not itself resend them.
			if (controls_to_execute.IsNullOrEmpty() || videoIsLoading) {
				return;
			}
			double? incline = null;
			double? resistance = null;
			double? kph = null;
			int? gear = null;
			controls_to_execute.OrderBy(c => c.Type == Control.ControlType.Incline ? 0 : 1) //always execute incline first so speed reg will pick it up properly
				.ForEach(c => {
					foreach (var d in this.decorators) {
						d.Decorate(c);
					}

					// An overridden control is skipped and not marked sent, so it is reconsidered
					// on every later update.
					if (c.OverriddenByUser) {
						return;
					}

					switch (c.Type) {
						case Control.ControlType.Incline:
							this.UpdateInclineControl(c, out incline);
							break;
						case Control.ControlType.Resistance:
							this.UpdateResistanceControl(c, out resistance);
							break;
						case Control.ControlType.Mps:
							this.UpdateSpeedControl(c, out kph);
							break;
						case Control.ControlType.Gear:
							this.UpdateGearControl(c, out gear);
							break;
						case Control.ControlType.RelativeResistance:
							// Shares the resistance slot with plain Resistance controls, so when
							// both run, the later one wins.
							this.UpdateRelativeResistanceControl(c, out resistance);
							break;
						default:
							Log.Warn("Workout", $"unsupported control type found: {c.Type}");
							break;
					}
					// Marked sent even when the helper returned null because the console already
					// matched. SentToResetOverrideByUser is true only for sends made through
					// ResetToLatest.
					c.HasBeenSent = true;
					c.SentToResetOverrideByUser = !ignoreSentValues;
				});

			// Null fields carry no change, and the call is made even when every field is null.
			console.SetValues(new BasicEquipmentValues {
				Kph = kph,
				Incline = incline,
				Resistance = resistance,
				Gear = gear
			});
		}

		protected virtual void UpdateInclineControl(Control control, out double? incline) {
			if (console.LatestBasicInfo.Grade.AlmostEqual(control.Value, 1)) {
				incline = null;
				return;
			}

			Log.Trace("Workout", $"Updating incline to: {control.Value}");
			// The UTC timestamp moves only when a new value is produced.
			LastProgramInclineChange = DateTime.UtcNow;
			incline = control.Value;
		}

		protected virtual void UpdateSpeedControl(Control control, out double? kph) {
			// Speed controls are in metres per second; for example, 2.5 m/s is 9 km/h.
			double new_kph = UnitUtil.EnsureKph(SpeedUnit.Mps, control.Value, 1);
			if (console.LatestBasicInfo.Kph.AlmostEqual(new_kph, 1)) {
				kph = null;
				return;
			}

			Log.Trace("Workout", $"Updating kph to: {new_kph}({control.Value} mps)");
			LastProgramSpeedChange = DateTime.UtcNow;
			kph = new_kph;
		}

		protected virtual void UpdateRelativeResistanceControl(Control control, out double? resistance) {
			// The value is rounded to a whole number and divided by 100 for the fraction passed to
			// Lerp with the console's bounds. For example, 49.6 becomes 50 and then 0.5.
			var new_resistance = MathUtils.Lerp(minResistance, maxResistance, Math.Round(control.Value) / 100.0);
			Log.Trace("Workout", $"Converting RelativeResistance control value from {control.Value} to {new_resistance}");
			var converted_control = new Control {
				At = control.At,
				Value = new_resistance,
				Type = Control.ControlType.Resistance
			};
			// Goes through the resistance path as a temporary Resistance control, so the same
			// already-matching check applies. The sent flags are set on the original control.
			UpdateResistanceControl(converted_control, out resistance);
		}

		protected virtual void UpdateResistanceControl(Control control, out double? resistance) {
			if (console.LatestBasicInfo.Resistance.AlmostEqual(control.Value, 1)) {
				resistance = null;
				return;
			}

			Log.Trace("Workout", $"Updating resistance level to: {control.Value}");
			LastProgramResistanceChange = DateTime.UtcNow;
			resistance = control.Value;
		}

		protected virtual void UpdateGearControl(Control control, out int? gear) {
			// Math.Round rounds halves to even, so 6.5 gives 6 and 7.5 gives 8. The result is then
			// clamped to the console's gear range.
			int valToSet = MathUtils.Clamp(Convert.ToInt32(Math.Round(control.Value)), console.ConsoleInfo.MinGear, console.ConsoleInfo.MaxGear);
			var currentGear = console.LatestBasicInfo.Gear?.CurrentGear;
			// Missing gear info counts as gear 0, so a target of 0 is not sent then.
			if(currentGear.GetValueOrDefault(0) == valToSet) {
				gear = null;
				return;
			}

			Log.Trace("Workout", $"Updating gear level to: {valToSet}");
			LastProgramGearChange = DateTime.UtcNow;
			gear = valToSet;
		}

		private void OnIsLoadingChanged(bool loading) {
			videoIsLoading = loading;
		}
	}
}
