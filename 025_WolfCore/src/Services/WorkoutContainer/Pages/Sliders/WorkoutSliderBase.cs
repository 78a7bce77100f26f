/*
 * Base for workout sliders that show one console metric and let the user change it. Four
 * subscriptions made in the constructor react to console state changes: they decide whether the
 * slider follows the console's metric stream and whether user input is accepted. A user request is
 * first clamped and rounded to the step. It is sent through the derived UpdateControl only when it
 * differs from the current values, then stays pending until the console reports the same value or
 * a three-second timeout fires. While pending, differing console readings are ignored so the
 * slider does not jump back.
 */
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Utils;
namespace Wolf.Core.Services.WorkoutContainer.Pages.Sliders
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;
    using System.Reactive.Subjects;
    using System.Threading.Tasks;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Platform;
    using Shire.Core.FitPro.Console;
    using Shire.Core.FitPro.Equipment.Bits;
    using Shire.Core.FitPro.Equipment.DataObjects;
    using Shire.Core.Interfaces;
    using Shire.Core.ShireMvx;
    using Shire.Core.Util;
    using Shire.Core.Util.Units;
    using fenreVio.Logger;
    using Wolf.Core.Resources;
    using static fenreVio.Api.DataObjects.Workout.Control;
    using fenreVio.Mathematics;
    using fenreVio.Api.DataObjects;
    using Shire.Core.Services.Playback;
    using ViewModels.Dialogs.SimpleConfirmation;

    public abstract class WorkoutSliderBase : MvxNotifyPropertyChanged, IWorkoutSlider, IHardwareDependent
    {
        /// <summary>
        /// Reciprocal of MetricStepInterval, which ClampAndRound uses to round to whole steps.
        /// </summary>
        protected double stepRound;

        /// <summary>
        /// The state subscriptions made in the constructor; Dispose disposes each of them.
        /// </summary>
        protected IDisposable changeStateSub;

        protected IDisposable changeStateUnSub;
        protected IDisposable changeStatePauseSub;
        protected IDisposable completedSub;
        /// <summary>
        /// Follows the console's stream for this MetricType; it is recreated on every active state
        /// and dropped when the console leaves both the active and the paused states.
        /// </summary>
        protected IDisposable metricChangedSub;
        /// <summary>
        /// How long a sent request may wait for the console to report the requested value before
        /// the change is treated as failed.
        /// </summary>
        private const int ControlUpdateTimeoutMs = 3000;

        /// <summary>
        /// Delay before the pending flag clears after a change completes or is skipped; during it,
        /// readings that differ from the requested value are still ignored.
        /// </summary>
        private const int UserInitiatedChangePendingDefaultDelay = 800;
        
        private readonly AverageTimer timer;

        protected IWorkoutContainer workoutContainer;

        private IDisposable userInitiatedChangeUpdateSub;

        /// <summary>
        /// Holds the values of labels for the menu count
        /// </summary>
        private int[] _markValues;

        private int _numberOfMarks = 13;

        private double _minimum;

        private double _maximum;

        private double _metricValue;

        private readonly Subject<double> whenMetricValueChanged = new Subject<double>();

        private bool _userInitiatedChangePending;

        private readonly Subject<bool> _whenUserInitiatedChangePendingChanged = new Subject<bool>();

        /// <summary>
        /// Set by the pause and end states and cleared by the others; while true, StepUp, StepDown
        /// and RequestUserInitiatedChange do nothing.
        /// </summary>
        private bool isPaused;

        /// <summary>
        /// The value, in the slider's units, that the pending request asked for; UpdateValue
        /// compares readings against it.
        /// </summary>
        private double userInitiatedValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkoutSliderBase"/> class.
        /// </summary>
        /// <param name="container">Workout container.</param>
        protected WorkoutSliderBase(IWorkoutContainer container)
        {
            // MetricType and MetricStepInterval are read here, before the derived constructor
            // runs, so their overrides must not depend on state that the derived constructor sets.
            this.timer = new AverageTimer(string.Format("{0}Timer", MetricType), 1);

            // For example, a step of 0.5 gives 2 and a step of 0.1 gives 10.
            this.stepRound = 1d / MetricStepInterval;
            this.workoutContainer = container;

            // Initial Values
            this.changeStateSub = workoutContainer.Console.WhenStateChanged
                .Where(x =>
                        x.Current == ConsoleState.Running
                        || x.Current == ConsoleState.WarmUp
                        || x.Current == ConsoleState.CoolDown
                        || x.Current == ConsoleState.Resuming
                        || x.Current == ConsoleState.CompletedExtending)?
                .Subscribe(
                    x =>
                    {
                        // Refreshes from the console's latest reading before resubscribing, so the
                        // slider is current even if the metric stream stays quiet.
                        UpdateWithCurrentState();

                        SubscribeToMetricChange();

                        isPaused = false;
                    });

            // User attempted to change off page
            this.changeStateUnSub = workoutContainer.Console.WhenStateChanged
                .Where(x =>
                        x.Current != ConsoleState.Running
                        && x.Current != ConsoleState.WarmUp
                        && x.Current != ConsoleState.CoolDown
                        && x.Current != ConsoleState.Resuming
                        && x.Current != ConsoleState.CompletedExtending
                        && x.Current != ConsoleState.Paused)?
                .Subscribe(
                    x =>
                    {
                        // Outside the active and paused states the slider stops following the
                        // console. Stopped, Idle and Completed also match this filter, so they
                        // reach both this handler and the one below that sets isPaused.
                        this.metricChangedSub?.Dispose();

                        isPaused = false;
                    });

            // Pause
            this.changeStatePauseSub = workoutContainer.Console.WhenStateChanged
                .Where(x => x.Current == ConsoleState.Paused)?
                .Subscribe(
                    x =>
                    {
                        // Pausing keeps the metric subscription, so the slider still follows
                        // console readings but ignores user input.
                        isPaused = true;
                    });

            // Completed
            this.completedSub = workoutContainer.Console.WhenStateChanged
                .Where(x =>
                        x.Current == ConsoleState.Stopped
                        || x.Current == ConsoleState.Idle
                        || x.Current == ConsoleState.Completed)?
                .Subscribe(
                    x =>
                    {
                        isPaused = true;
                    });
        }

        public virtual bool IsGoalBased { get; } = false;

        public virtual bool HideWhenTimeBased => false;

        public virtual bool HideWhenDistanceBased => false;

        public virtual bool RequiresKph { get; } = false;

        public virtual bool RequiresIncline => false;

        public virtual bool RequiresResistance => false;

        /// <summary>
        /// Gets a value indicating whether this <see cref="WorkoutSliderBase"/> requires a gear to work.
        /// </summary>
        /// <value><c>true</c> if requires a gear to work; otherwise, <c>false</c>.</value>
        public virtual bool RequiresGear => false;

        public virtual bool RequiresHeartMonitor => false;

        public virtual bool RequiresVerticalGain => false;

        public virtual bool RequiresVerticalNet => false;

        /// <summary>
        /// A list of required bit fields for this machine to work.
        /// </summary>
        /// <value>The required bit fields.</value>
        public virtual IList<BitField> RequiredBitFields => null;

        /// <summary>
        /// Metric Step Interval
        /// </summary>
        /// <value>The steps gradations.</value>
        public abstract double MetricStepInterval { get; }

        public double Minimum
        {
            get
            {
                return _minimum;
            }
            set
            {
                // The tolerant comparison skips rebuilding the marks when the new bound differs
                // only by a rounding error.
                if (!MathNet.Numerics.Precision.AlmostEqual(value, _minimum))
                {
                    _minimum = value;

                    this.UpdateSliderMarks();
                }
            }
        }

        public double Maximum
        {
            get
            {
                return _maximum;
            }
            set
            {
                if (!MathNet.Numerics.Precision.AlmostEqual(value, _maximum))
                {
                    _maximum = value;

                    this.UpdateSliderMarks();
                }
            }
        }

        public int NumberOfMarks
        {
            get
            {
                return _numberOfMarks;
            }
            set
            {
                // The stored count is MathUtils.Clamp applied to ValueRange, with 2 and the
                // smaller of the requested count and ValueRange as bounds; the marks are then
                // rebuilt.
                double valueMax = Math.Min(value, this.ValueRange);
                _numberOfMarks = (int)MathUtils.Clamp(this.ValueRange, 2, valueMax);
                this.UpdateSliderMarks();
            }
        }

        /// <summary>
        /// DisplayValues for Console Metric Value
        /// </summary>
        /// <value>The mark values.</value>
        public int[] MarkValues { get { return _markValues; } }

        /// <summary>
        /// Gets or sets the metric. What the slider is altering, such as speed, resistance.
        /// </summary>
        public double MetricValue
        {
            get
            {
                return _metricValue;
            }
            protected set
            {
                // Every assignment notifies both WhenMetricValueChanged and PropertyChanged, even
                // when the value is unchanged.
                _metricValue = value;

                whenMetricValueChanged.OnNext(_metricValue);

                RaisePropertyChanged(() => MetricValue);
            }
        }

        public bool UserInitiatedChangePending
        {
            get
            {
                return _userInitiatedChangePending;
            }
            set
            {
                _userInitiatedChangePending = value;

                _whenUserInitiatedChangePendingChanged.OnNext(_userInitiatedChangePending);

                RaisePropertyChanged(() => UserInitiatedChangePending);
            }
        }

        /// <summary>
        /// Never negative: while the constructor has set Minimum but not yet Maximum, a Minimum
        /// above the still-zero Maximum gives a range of 0.
        /// </summary>
        public double ValueRange => Math.Max(0, this.Maximum - this.Minimum);

        /// <summary>
        /// Gets the metric label, such as MPH.
        /// </summary>
        /// <value>The metric label.</value>
        public abstract string MetricLabel { get; }

        /// <summary>
        /// The type of metric this slider is acting on.
        /// </summary>
        /// <value>Type of the metric.</value>
        public abstract MetricChange.MetricType MetricType { get; }
        
        public abstract double CurrentMetric { get; }

        public abstract string DisplayPrecision { get; }
        
        protected abstract Action<double, bool> UpdateControl { get; }

        public IObservable<double> WhenMetricValueChanged => whenMetricValueChanged;

        public IObservable<bool> WhenUserInitiatedChangePendingChanged => _whenUserInitiatedChangePendingChanged;

        protected abstract double LatestBasicInfoMetric { get; }

        protected void SubscribeToMetricChange()
        {
            this.metricChangedSub?.Dispose();

            // Only changes of this slider's MetricType reach UpdateValue, and a stream error is
            // logged and ends the subscription. If the console has no metric stream, no
            // subscription is made.
            this.metricChangedSub = this.workoutContainer.Console.WhenMetricChanged?
                .Where(x => x.Metric == MetricType)?
                .Subscribe(
                    x =>
                    {
                        this.UpdateValue(x.Current);
                    },
                    ex =>
                    {
                        Log.Error("Workout", string.Format("Could not update {0} slider value", MetricType.ToString()), ex);
                    });
        }

        protected virtual void UpdateWithCurrentState()
        {
            this.UpdateValue(LatestBasicInfoMetric);
        }

        protected virtual bool RequestValueChange(double newValue)
        {
            // Both sides are compared in console units. A request equal, to one decimal place, to
            // the current slider value or to the console's latest reading is not sent, and the
            // method returns false.
            newValue = this.ConvertValueToConsole(newValue);
            if (MathNet.Numerics.Precision.AlmostEqual(this.ConvertValueToConsole(this.MetricValue), newValue, 1) || MathNet.Numerics.Precision.AlmostEqual(LatestBasicInfoMetric, newValue, 1))
            {
                return false;
            }

            UpdateControl?.Invoke(newValue, true);

            return true;
        }

        protected virtual bool UpdateValue(double newValue)
        {
            // Readings arrive in console units and are converted to the slider's units first.
            // While a user change is pending, only a reading equal to the requested value is
            // taken. For example, with 5.0 requested, a reading of 4.5 on the way up is dropped
            // and MetricValue is left unchanged.
            newValue = this.ConvertValueFromConsole(newValue);
            if (this.UserInitiatedChangePending && !MathNet.Numerics.Precision.AlmostEqual(userInitiatedValue, newValue))
            {
                return false;
            }

            this.MetricValue = newValue;
            return true;
        }

        protected virtual double ConvertValueToConsole(double val) => val;

        protected virtual double ConvertValueFromConsole(double val) => val;

        public void RequestUserInitiatedChange(double newValue)
        {
            // Only one request runs at a time: input is ignored while paused or while an earlier
            // change is still pending.
            if (isPaused || UserInitiatedChangePending)
            {
                return;
            }

            // MetricValue is not changed here; it only follows the console readings that
            // UpdateValue accepts.
            double originalValue = this.MetricValue;

            newValue = this.ClampAndRound(newValue);

            Log.Trace("Workout", string.Format("User initiated {0} change from {1} to {2}", MetricType.ToString(), originalValue, newValue));

            // Set before the request is sent, so readings caused by the request are already
            // filtered by UpdateValue.
            this.UserInitiatedChangePending = true;

            this.userInitiatedValue = newValue;

            this.timer.Start();

            // If request value work, add the change to the console service as user initiated
            if (this.RequestValueChange(newValue))
            {
                // Waits for the first console reading of this metric that matches the request to
                // one decimal place; if none arrives within ControlUpdateTimeoutMs, Timeout raises
                // an error.
                this.userInitiatedChangeUpdateSub =
                    this.workoutContainer.Console.WhenMetricChanged
                        .Where(x => (x.Metric == MetricType && MathNet.Numerics.Precision.AlmostEqual(x.Current, ConvertValueToConsole(newValue), 1)))?
                        .Timeout(TimeSpan.FromMilliseconds(ControlUpdateTimeoutMs)) // Put a timeout on this...
                        .Take(1)?
                        .Subscribe(
                            change =>
                            {
                                timer.End(string.Format("Completed {0} change from {1} to {2}", MetricType.ToString(), originalValue, newValue));

                                // The pending flag clears after
                                // UserInitiatedChangePendingDefaultDelay; the call is not awaited,
                                // so this handler returns at once.
                                this.SetUserInitiatedChangedPending(false, UserInitiatedChangePendingDefaultDelay);
                            },
                            error =>
                            {
                                timer.End(string.Format("Error performing {0} change from {1} to {2}: {3}", MetricType.ToString(), originalValue, newValue, error));

                                // On timeout the flag clears at once and the slider falls back to
                                // the console's latest value.
                                this.UserInitiatedChangePending = false;

                                // revert back to current console value
                                this.UpdateWithCurrentState();
                            });
            }
            else
            {
                timer.End(string.Format("Did not perform {0} change from {1} to {2}.", MetricType.ToString(), originalValue, newValue));

                // Nothing was sent, so no confirmation will come. The flag still clears after the
                // usual delay, and the slider reloads the console's value.
                this.SetUserInitiatedChangedPending(false, UserInitiatedChangePendingDefaultDelay);

                // revert back to current console value
                this.UpdateWithCurrentState();
            }
        }

        public async Task SetUserInitiatedChangedPending(bool value, int delayMiliseconds)
        {
            // The flag changes only after the delay, so a caller that does not await it sees the
            // old value.
            await Task.Delay(delayMiliseconds);

            this.UserInitiatedChangePending = value;
        }

        public void StepUp()
        {
            if (isPaused) { return; }
            // Steps from the stored value. Repeated taps while a change is pending are dropped by
            // RequestUserInitiatedChange, not queued.
            double newValue = this.ClampAndRound(this._metricValue + this.MetricStepInterval);

            this.RequestUserInitiatedChange(newValue);
        }

        public void StepDown()
        {
            if (isPaused) { return; }
            // At Minimum the clamp keeps the value at Minimum; that equals MetricValue, so
            // RequestValueChange does not send it.
            double newValue = this.ClampAndRound(this._metricValue - this.MetricStepInterval);

            this.RequestUserInitiatedChange(newValue);
        }

        public double ClampAndRound(double newValue)
        {
            // With Minimum 0, Maximum 12 and a step of 0.5: an input of 3.7 times stepRound 2
            // gives 7.4, which rounds to 7 and returns 3.5. An input of 15 is first clamped to 12.
            // A NaN result returns Minimum.
            double ret = MathUtils.Clamp(newValue, this.Minimum, this.Maximum);

            // Round to the step interval
            ret = Math.Round(ret * this.stepRound) / this.stepRound;

            if (!double.IsNaN(ret))
            {
                return ret;
            }
            else
            {
                return this.Minimum;
            }
        }

        private void UpdateSliderMarks()
        {
            // Spreads integer labels evenly from Minimum to Maximum: with Minimum 0, Maximum 24
            // and 13 marks, mark i is round(i / 12 × 24), giving 0, 2, 4 and so on up to 24.
            if (this.NumberOfMarks > 0)
            {
                // Every mark starts at Minimum truncated to int; the loop then adds each mark's
                // share of ValueRange, which leaves mark 0 at Minimum.
                _markValues = Enumerable.Repeat((int)Minimum, NumberOfMarks).ToArray();

                // We do minus one because we are indexing from zero
                for (int count = 1; count < this.NumberOfMarks; count++)
                {
                    double countPercent = (double)count / (double)(this.NumberOfMarks - 1);
                    _markValues[count] += (int)Math.Round(countPercent * this.ValueRange);
                }
            }
        }

        /// <summary>
        /// Print a warning if the user has been waiting for a transition to occur for a long time.
        /// </summary>
        private void WarnIfChangesTakingTooLong()
        {
            IWorkoutRunner workoutRunner = this.workoutContainer.WorkoutRunner;
            // Warns only during a running workout whose runner has a user override decorator for
            // this metric.
            if (workoutRunner == null || !workoutRunner.IsRunning || !workoutRunner.HasUserOverrideDecoratorOfType(MetricType, out ControlType controlType))
            {
                return;
            }

            // Do not alert if have not gotten changes in the window...
            if (this.timer.Average.NumberOfSamplings < 2 || this.timer.Average.CurrentAverage < workoutRunner.AutoChangeThreshold.TotalMilliseconds)
            {
                return;
            }

            ILocalSettings localSettings = Mvx.Resolve<ILocalSettings>();
            // When the local settings report IsBuiltIn, no dialog is shown; a missing settings
            // object counts as false.
            if (localSettings?.IsBuiltIn ?? false)
            {
                return;
            }

            IDialogPresenter presenter;
            // Without a registered dialog presenter, no warning is shown.
            if (!Mvx.TryResolve(out presenter))
            {
                return;
            }

            var data = new ConfirmationInitializationData(
                AppStrings.slow_slider_title.ToUpper(),
                AppStrings.slow_slider_text,
                null,
                false,
                null,
                string.Empty,
                AppStrings.close.ToUpper(),
                OnConfirmActionTiming.AfterClose,
                null,
                null,
                true,
                true,
                "",
                null);

            presenter?.ShowDialog<SimpleConfirmationDialogViewModel>(null, true, data);
        }

        public void HandleUserTouchedSlider()
        {
            // Touching the slider switches the workout runner to user overrides; a missing
            // container or runner is ignored.
            this.workoutContainer?.WorkoutRunner?.EnableUserOverrides();
        }

        public virtual void Dispose()
        {
            // Disposes every subscription, including any wait for a pending confirmation, then
            // releases the container reference.
            this.changeStateSub?.Dispose();

            this.changeStateUnSub?.Dispose();

            this.changeStatePauseSub?.Dispose();

            this.completedSub?.Dispose();

            this.metricChangedSub?.Dispose();

            this.userInitiatedChangeUpdateSub?.Dispose();

            this.workoutContainer = null;
        }
    }
}
