/*
 * Base for a single workout metric: it holds the bindable display strings and numeric value, picks
 * the stats set that matches the console's current state, and keeps itself current through console
 * subscriptions. The constructor wires changes of the container's IsMetric property and of the
 * console state to UpdateEverything. That method runs the subclass's SetLabels, derives the
 * combined labels, then runs the subclass's SetValues. SetSubscription then routes live changes
 * for the subclass's MetricTarget into SetValues. Reaching a completed, ready or manual state
 * disposes every subscription.
 */
using fenreVio.Collections;
using MvvmCross.Core.ViewModels;
using Shire.Core.Interfaces;
using System;
using Pelrenia.Core.Util;
using System.Reactive.Linq;
using Shire.Core.Util.Extensions;
using Shire.Core.Extensions;
using System.Collections.Generic;
using fenreVio.Mathematics;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.Util;
using UnitConversion;
using Pelrenia.Core.Util;
using Pelrenia.FitPro1.Bits;
using Wolf.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer.Metrics
{
    public abstract class MetricBase : MvxNotifyPropertyChanged, IMetric, IHardwareDependent
    {
        private double _metricValue;

        public double MetricValue
        {
            get { return _metricValue; }
            // Changes within 0.001 are dropped: with 5.0 stored, 5.0004 is ignored, while 5.01 is
            // stored and raised.
            protected set { if (Math.Abs(value - _metricValue) > .001) { _metricValue = value; RaisePropertyChanged(() => MetricValue); } }
        }

        /// <summary>
        /// Starts as the blank stat placeholder, so bindings show it until SetValues writes a real
        /// reading.
        /// </summary>
        private string _metric = Resources.AppStrings.blank_stat;

        public string Metric
        {
            get { return _metric; }
            protected set { if (value != _metric) { _metric = value; RaisePropertyChanged(() => Metric); } }
        }

        private string _label;

        public string Label
        {
            get { return _label; }
            protected set { if (value != _label) { _label = value; RaisePropertyChanged(() => Label); } }
        }

        private string _unitLabel;

        public string UnitLabel
        {
            get { return _unitLabel; }
            protected set { if (value != _unitLabel) { _unitLabel = value; RaisePropertyChanged(() => UnitLabel); } }
        }

        private string _labelWithUnits;

        public string LabelWithUnits
        {
            get { return _labelWithUnits; }
            protected set { if (value != _labelWithUnits) { _labelWithUnits = value; RaisePropertyChanged(() => LabelWithUnits); } }
        }

        private string _phoneLabel;

        public string PhoneLabel
        {
            get { return _phoneLabel; }
            protected set { if (value != _phoneLabel) { _phoneLabel = value; RaisePropertyChanged(() => PhoneLabel); } }
        }

        private string _compactLabel;

        public string CompactLabel
        {
            get { return _compactLabel; }
            protected set { if (value != _compactLabel) { _compactLabel = value; RaisePropertyChanged(() => CompactLabel); } }
        }

        private string _mediumLabel;

        public string MediumLabel
        {
            get { return _mediumLabel; }
            protected set { if (value != _mediumLabel) { _mediumLabel = value; RaisePropertyChanged(() => MediumLabel); } }
        }

        private string _subtitleLabel;

        public string SubtitleLabel
        {
            get { return _subtitleLabel; }
            protected set { if (value != _subtitleLabel) { _subtitleLabel = value; RaisePropertyChanged(() => SubtitleLabel); } }
        }

        private string _extendedLabel;

        public string ExtendedLabel
        {
            get { return _extendedLabel; }
            protected set { if (value != _extendedLabel) { _extendedLabel = value; RaisePropertyChanged(() => ExtendedLabel); } }
        }

        protected IWorkoutContainer workoutContainer;
        public abstract IconType Icon { get; }
        public virtual bool IsGoalBased { get { return false; } }
        public virtual bool HideWhenTimeBased { get { return false; } }
        public virtual bool HideWhenDistanceBased { get { return false; } }
        /// <summary> Left off the flippers once the workout is in its cool-down (the interval metrics). </summary>
        public virtual bool HideInCoolDown { get { return false; } }
        public virtual bool RequiresKph { get { return false; } }
        public virtual bool RequiresIncline { get { return false; } }
        public virtual bool RequiresVerticalGain { get { return false; } }
        public virtual bool RequiresVerticalNet { get { return false; } }
        public virtual bool RequiresResistance { get { return false; } }
        public virtual bool RequiresGear { get { return false; } }
        public virtual bool RequiresHeartMonitor { get { return false; } }
        public virtual IList<BitField> RequiredBitFields { get { return null; } }
        /// <summary>
        /// The target shown under the value (none for a plain metric).
        /// </summary>
        public virtual string Target { get { return string.Empty; } }
        /// <summary>
        /// Subscription handles released in Dispose; sub carries live metric changes and is
        /// assigned by SetSubscription, which subclasses may override.
        /// </summary>
        protected IDisposable isMetricSub, stateSub, completedSub, sub;
        protected abstract Shire.Core.FitPro.Console.MetricChange.MetricType MetricTarget { get; }
        /// <summary>
        /// Number of digits that MetricString rounds to and formats with; subclasses override it,
        /// for example with 0 for whole counts.
        /// </summary>
        protected virtual int DecimalDigits { get { return 2; } }
        protected virtual bool ShouldTruncateValue { get { return false; } }

        public Shire.Core.Util.MetricStats CurrentStateStats
        {
            get
            {
                // Maps the console state to its stats set, and RUNMODECOMPLETED still reads the
                // running stats. Any other state, or a missing container, console or basic info,
                // yields null.
                switch (workoutContainer?.Console?.LatestBasicInfo?.CurrentState)
                {
                    case Pelrenia.Core.Console.ConsoleState.WARMUP:
                        return workoutContainer.Stats.WarmUpStats;
                    case Pelrenia.Core.Console.ConsoleState.RUNNING:
                    case Pelrenia.Core.Console.ConsoleState.RUNMODECOMPLETED:
                        return workoutContainer.Stats.RunningStats;
                    case Pelrenia.Core.Console.ConsoleState.COOLDOWN:
                        return workoutContainer.Stats.CoolDownStats;
                }

                return null;
            }
        }

        
        protected MetricBase(IWorkoutContainer workoutContainer)
        {
            this.workoutContainer = workoutContainer;
            
            // The null-conditionals let a metric be built without a container or console. The
            // subscriptions then stay null and only the initial refresh runs.
            isMetricSub = workoutContainer?.ToObservable<bool>("IsMetric")?.SubscribeWithErrorLogging(x =>
            {
                UpdateEverything();
            });
            
            // Entering warm-up, running or cool-down switches which stats set CurrentStateStats
            // returns, so labels and values are rebuilt.
            stateSub = workoutContainer?.Console?.WhenStateChanged
                        ?.Where(x=> x.Current == Pelrenia.Core.Console.ConsoleState.WARMUP || x.Current == Pelrenia.Core.Console.ConsoleState.RUNNING || x.Current == Pelrenia.Core.Console.ConsoleState.COOLDOWN)
                        ?.SubscribeWithErrorLogging(x=>
            {
                UpdateEverything();
            });
            
            completedSub = workoutContainer?.Console?.WhenStateChanged
                        ?.Where(x => x.Current == Pelrenia.Core.Console.ConsoleState.COMPLETED || x.Current == Pelrenia.Core.Console.ConsoleState.READY || x.Current == Pelrenia.Core.Console.ConsoleState.MANUAL)
                        ?.SubscribeWithErrorLogging(x =>
            {
                Dispose();
            });

            // These calls run virtual overrides before any derived constructor body executes, so
            // subclass SetLabels and SetValues must rely only on state available from this base.
            UpdateEverything();
            SetSubscription();
        }

        protected void UpdateEverything()
        {
            // Order matters: the combined labels are built from the Label and UnitLabel that
            // SetLabels just wrote. SetValues is then called with no value, so it rereads the
            // stats.
            SetLabels();
            UpdateDynamicLabels();
            SetValues();
        }

        #region Dynmamic Labels Methods
        protected virtual void UpdateDynamicLabels()
        {
            // For example, Label "Average" with UnitLabel "spm" gives "Average (spm)"; a null,
            // empty or whitespace unit leaves just the label.
            if (!string.IsNullOrWhiteSpace(UnitLabel))
            {
                LabelWithUnits = $"{Label} ({UnitLabel})";
            }
            else
            {
                LabelWithUnits = Label;
            }

            // These run after LabelWithUnits is set because the compact and medium labels default
            // to it; subclasses override them to pick a different form.
            UpdatePhoneLabel();
            UpdateCompactLabel();
            UpdateMediumLabel();
        }

        protected virtual void UpdatePhoneLabel()
        {
            PhoneLabel = Label;
        }

        protected virtual void UpdateCompactLabel()
        {
            CompactLabel = LabelWithUnits;
        }

        protected virtual void UpdateMediumLabel()
        {
            MediumLabel = LabelWithUnits;
        }
        #endregion

        protected bool CheckIfCurrentStateStatsIsNull()
        {
            // Also resets the shown value to the blank placeholder, so callers can simply return
            // when this is true.
            if (CurrentStateStats == null)
            {
                Metric = Resources.AppStrings.blank_stat;
                return true;
            }

            return false;
        }
        protected abstract void SetLabels();
        protected abstract void SetValues(double? value = null);

        public virtual void Dispose()
		{
			// Each handle is nulled after disposal, so a second Dispose call, such as from the
			// completion subscription and then from a MetricGroup, does nothing more.
			sub?.Dispose(); sub = null;
			isMetricSub?.Dispose(); isMetricSub = null;
			stateSub?.Dispose(); stateSub = null;
			completedSub?.Dispose(); completedSub = null;
		}

        protected virtual void SetSubscription()
        {
            // Only changes for this metric's MetricTarget pass, and none pass while the console is
            // paused. The new reading is handed to SetValues, though subclasses may ignore it and
            // reread their stats.
            sub = workoutContainer?.Console?.WhenMetricChanged?.Where(x => x.Metric == MetricTarget && workoutContainer.Console.LatestBasicInfo.CurrentState != Pelrenia.Core.Console.ConsoleState.PAUSED).Select(x=>x.Current)?.SubscribeWithErrorLogging(x =>
            {
                SetValues(x);
            });
        }


        protected virtual bool WarmupCooldownValueNotAvailable()
        {
            // Blanks the display and returns true during warm-up or cool-down; a missing console
            // or basic info counts as available.
            if (workoutContainer?.Console?.LatestBasicInfo?.InWarmupCooldown() == true)
            {
                Metric = Resources.AppStrings.blank_stat;
                return true;
            }

            return false;
        }

        protected string MetricString(double metricValue)
        {
            // Rounding is done first and is then replaced by a truncation of the original value
            // when ShouldTruncateValue is set. The F format pads to DecimalDigits, so 3.5 with two
            // digits becomes "3.50".
            var roundedValue = UnitUtil.Round(metricValue, DecimalDigits);

            if (ShouldTruncateValue)
                roundedValue = UnitUtil.Truncate(metricValue, DecimalDigits);

            return roundedValue.ToString($"F{DecimalDigits}");
        }

        protected virtual double TimeSeconds
        {
            get
            {
                // During warm-up and cool-down this is the time left, the timeout minus the
                // elapsed time: a 300 s timeout with 120 s elapsed gives 180. In other states it
                // is the running time, and it is 0 when there is no state.
                switch (workoutContainer?.Console?.LatestBasicInfo?.CurrentState)
                {
                    case null:
                        return 0;
                    case Pelrenia.Core.Console.ConsoleState.WARMUP:
                    case Pelrenia.Core.Console.ConsoleState.COOLDOWN:
                        int timeoutValue = (workoutContainer.Console.LatestBasicInfo.CurrentState == Pelrenia.Core.Console.ConsoleState.WARMUP ? workoutContainer.Console.LatestBasicInfo.WarmUpTimeoutSeconds : workoutContainer.Console.LatestBasicInfo.CoolDownTimeoutSeconds);
                        return (timeoutValue - workoutContainer.Console.LatestBasicInfo.TimeSeconds);
                    default:
                        return workoutContainer.Console.LatestBasicInfo.RunningTime;
                }
            }
        }

        
        protected string ReformatSlashes(string originalString)
        {
            if (originalString == null || originalString.Length == 0)
                return originalString;
            // Each slash becomes a fraction slash between non-breaking spaces, so the unit is not
            // split across lines at the slash. Null and empty strings are returned unchanged.
            return originalString.Replace("/", "\u00A0\u2044\u00A0");
        }
    }
}
