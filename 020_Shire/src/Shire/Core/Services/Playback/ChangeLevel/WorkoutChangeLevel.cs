/*
 * Coordinates in-workout scaling for a fitness console. On each scaling-mode change it asks the
 * factory for the change-level object for that mode, and it passes user control changes to
 * whichever one is running. Console metric updates are cached per metric type under a static
 * semaphore. When the console reports that a control was changed on the machine itself, the cached
 * value is read back and posted as a user change; changes made through software controls via
 * UserChangingControl are posted directly. Pause and Results states suppress all of this handling,
 * and leaving Pause switches to Manual mode. The adapter, overrides and metrics manager are pushed
 * to both the factory and the running object, so later change levels inherit them.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Shire.Core.Api;
using Shire.Core.FitPro.Console;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Services.Howl;
using Shire.Core.Services.InAppNotifications;
using Shire.Core.Source.Api.FenreVio.Gateway.DataObjects;
using Shire.Core.Source.Services.Playback.ChangeLevel;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Units;
using System;
using System.Reactive.Subjects;
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.Bits;
using Shire.Core.Charts;
using UnitConversion;
using Pelrenia.Core.Util;
using Pelrenia.Core;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.Services.Playback.ChangeLevel
{
    /// <summary>
    /// Owns its subscriptions, the running change level and the factory, and releases all of them
    /// in Dispose.
    /// </summary>
    public class WorkoutChangeLevel : IWorkoutChangeLevel, IDisposable
    {
        private static readonly String className = "WorkoutChangeLevel";
        private readonly bool isMetric;
        private readonly IWorkoutFeatureService workoutFeatureService;
        private readonly bool isMissingScaledControls;
        private readonly IInAppNotificationService inAppNotificationService;
        private readonly CanSetControlTypes canSetControlTypes;

        private readonly FenreVioProConsole console;
        private IChangeLevelFactory changeLevelFactory;

        /// <summary>
        /// The change level for the current scaling mode. It stays null until HandleChangeMode
        /// first runs and is replaced only there.
        /// </summary>
        private IChangeLevel runningChangeLevel;
        private IDisposable controlValueChangedOnConsoleSub;
        private IDisposable whenMetricChangedSub;
        private IDisposable whenStateChangedSub;
        private IDisposable changeLevelModeSub;

        /// <summary>
        /// Set on entering Pause or Results. It is cleared only when leaving Pause for a state
        /// other than Results, so once Results is reached it stays set.
        /// </summary>
        private bool paused;
        /// <summary>
        /// Counts user control changes made while Legacy or Manual is enabled, so the smart-adjust
        /// prompt can be shown on the 2nd, 5th and 10th change.
        /// </summary>
        private int userChangeLegacyManualCount;

        /// <summary>
        /// True only in Manual or Legacy mode.
        /// </summary>
        public bool EnableUserOverride => workoutFeatureService.ScalingMode == ScalingMode.Manual ||
                                        workoutFeatureService.ScalingMode == ScalingMode.Legacy;

        private IScalingControlAdapter _controlAdapter;

        public IScalingControlAdapter ControlAdapter
        {
            get
            {
                return _controlAdapter;
            }

            // Also stored on the factory so change levels created later get the same adapter, and
            // on the running one because it already exists.
            set
            {
                _controlAdapter = value;
                changeLevelFactory.ControlAdapter = value;
                if (runningChangeLevel != null)
                {
                    runningChangeLevel.ControlAdapter = value;
                }
            }
        }

        public IWorkoutRunner RunningOverrides
        {
            set
            {
                changeLevelFactory.RunningOverrides = value;
                if (runningChangeLevel != null)
                {
                    runningChangeLevel.RunningOverrides = value;
                }
            }
        }

        private IInWorkoutMetricsManager _pulseUsabilityMetrics;
        public IInWorkoutMetricsManager InWorkoutMetricsManager
        {
            get
            {
                return _pulseUsabilityMetrics;
            }

            set
            {
                _pulseUsabilityMetrics = value;
                changeLevelFactory.InWorkoutMetricsManager = value;
                if (runningChangeLevel != null)
                {
                    runningChangeLevel.InWorkoutMetricsManager = value;
                }
            }
        }

        /// <summary>
        /// Static, so one lock is shared by every instance. It is not reentrant, which is why
        /// GetMetricValues releases it before OnControlValueChangedOnConsole takes it again.
        /// </summary>
        private static readonly SemaphoreSlim controlValuesLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Last value reported by the console per metric. A metric never reported reads as 0, which
        /// PostScaleChangeNotification drops for every metric except Grade.
        /// </summary>
        private readonly Dictionary<MetricType, Double> currentMetricValues = new Dictionary<MetricType, Double>();

        private Subject<(MetricType ChangeType, string DebugScaleLevel)> _DebugScaleLevels = new Subject<(MetricType ChangeType, string DebugScaleLevel)>();

        public WorkoutChangeLevel(IChangeLevelFactory changeLevelFactory, IWorkoutFeatureService workoutFeatureService, IInAppNotificationService inAppNotificationService, FenreVioProConsole console, Workout workout, bool isMetric)
        {
            this.isMetric = isMetric;
            this.workoutFeatureService = workoutFeatureService;
            this.changeLevelFactory = changeLevelFactory;
            this.inAppNotificationService = inAppNotificationService;
            this.console = console;
            // Capability flags are read once here; later changes to ConsoleInfo are not seen.
            this.canSetControlTypes = new CanSetControlTypes(console.ConsoleInfo.CanSetKph,
                                                             console.ConsoleInfo.CanSetGear,
                                                             console.ConsoleInfo.CanSetResistance,
                                                             console.ConsoleInfo.CanSetIncline);
            this.isMissingScaledControls = workout.IsMissingScaledControls();
            changeLevelModeSub = workoutFeatureService.WhenScalingModeChanged.Subscribe(HandleChangeMode);
            whenMetricChangedSub = console.WhenMetricChanged.SubscribeAsync(OnWhenMetricChanged);
            // The null-conditional chain leaves this subscription null if any link is missing;
            // Dispose copes with that through ?.
            this.controlValueChangedOnConsoleSub = console?.EquipmentConsole?.WhenControlValueChangedOnConsole?.SubscribeAsyncWithErrorLogging(OnControlValueChangedOnConsole);
            whenStateChangedSub = console.WhenStateChanged.SubscribeWithErrorLogging(OnConsoleStateChange);
        }

        public void Dispose()
        {
            controlValueChangedOnConsoleSub?.Dispose();
            controlValueChangedOnConsoleSub = null;

            whenMetricChangedSub?.Dispose();
            whenMetricChangedSub = null;

            whenStateChangedSub?.Dispose();
            whenStateChangedSub = null;

            changeLevelModeSub?.Dispose();
            changeLevelModeSub = null;

            runningChangeLevel?.Dispose();
            runningChangeLevel = null;

            changeLevelFactory?.Dispose();
            changeLevelFactory = null;
        }

        /// <summary>
        /// The mode is applied here only when smart adjust is available in the workout; otherwise
        /// no change level runs until WhenScalingModeChanged fires.
        /// </summary>
        public void Start()
        {
            InWorkoutMetricsManager?.StartRecordingMetricTime(InWorkoutMetric.UserDuration);
            if (workoutFeatureService.IsSmartAdjustAvailableInWorkout())
            {
                HandleChangeMode(this.workoutFeatureService.ScalingMode);
            }
        }

        /// <summary>
        /// Whether the user has the in-workout controls shown.
        /// </summary>
        public bool SoftwareControlsVisible { get; private set; }

        public void UserToggledSoftwareControls(bool visible) => SoftwareControlsVisible = visible;

        /// <summary>
        /// Software-control changes skip the value cache and post the new value as given, provided
        /// the console can set that metric.
        /// </summary>
        public void UserChangingControl(MetricType metricType, double newValue)
        {
            if (paused)
                return;

            if (canSetControlTypes.CanSet(metricType))
            {
                PostScaleChangeNotification(metricType, newValue);
            }
        }

        /// <summary>
        /// For example, Pause to Running clears paused and forces Manual mode with TurnMode. Pause
        /// to Results sets paused and skips the second branch, so handling stays off.
        /// </summary>
        void OnConsoleStateChange(StateChange stateChange)
        {
            if (stateChange.Current == ConsoleState.Pause ||
                stateChange.Current == ConsoleState.Results)
            {
                paused = true;
            }

            if (stateChange.Old == ConsoleState.Pause && stateChange.Current != ConsoleState.Results && paused)
            {
                paused = false;
                if (stateChange.Current != ConsoleState.Results)
                {
                    workoutFeatureService.TurnMode(ScalingMode.Manual, true);
                }
            }
        }

        /// <summary>
        /// Only records the value; posting happens later, when the console reports that the control
        /// itself changed.
        /// </summary>
        async Task OnWhenMetricChanged(MetricChange metricChange)
        {
            if (paused)
                return;

            if (canSetControlTypes.CanSet(metricChange.Metric))
            {
                await SetMetricValues(metricChange.Metric, metricChange.Current);
            }
        }

        /// <summary>
        /// Posts whatever value was last cached for the metric, or 0 if none has arrived, which the
        /// zero guard then drops.
        /// </summary>
        async Task OnControlValueChangedOnConsole(BitField bitField)
        {
            if (paused)
                return;

            if (canSetControlTypes.CanSet(bitField))
            {
                Double metricValue = await GetMetricValues(MetricConversions.BitFieldToMetricType(bitField));
                // Taken after GetMetricValues has released the lock, so the notification does not
                // interleave with cache writes.
                await controlValuesLock.WaitAsync();
                try
                {
                    PostScaleChangeNotification(MetricConversions.BitFieldToMetricType(bitField), metricValue);
                }
                finally
                {
                    controlValuesLock.Release();
                }
            }
        }

        private void PostScaleChangeNotification(MetricType metricType, Double newValue)
        {
            // Skips the change when there is no adapter, when the workout lacks scaled controls,
            // or when the value is 0 or below. Grade is the exception: a Grade of -2 still passes,
            // while any other metric at 0 is dropped.
            if (ControlAdapter == null || isMissingScaledControls || (newValue <= 0 && metricType != MetricType.Grade))
            {
                return;
            }

            Log.Info("ScalingControl", $"{className}:{nameof(PostScaleChangeNotification)}  User changed control. metricType={metricType} newValue={DebugMetricValue(metricType, newValue)}");

            // Order: announce the change on the feature service, hand it to the running change
            // level, then maybe prompt about smart adjust.
            this.workoutFeatureService.UserChangedMetric.OnNext(metricType);

            runningChangeLevel?.UserChangedLevel(metricType, newValue);

            ShowTurnOnSmartAdjustMessage(metricType);
        }

        /// <summary>
        /// Adds a 0 entry for an unseen type, so a later read returns the same default.
        /// </summary>
        async Task<Double> GetMetricValues(MetricType type)
        {
            await controlValuesLock.WaitAsync();
            try
            {
                if (!currentMetricValues.ContainsKey(type))
                {
                    currentMetricValues.Add(type, 0);
                }
                return currentMetricValues[type];
            }
            finally
            {
                controlValuesLock.Release();
            }
        }

        /// <summary>
        /// Overwrites the cached value under the shared lock.
        /// </summary>
        async Task SetMetricValues(MetricType type, Double current)
        {
            await controlValuesLock.WaitAsync();
            try
            {
                if (!currentMetricValues.ContainsKey(type))
                {
                    currentMetricValues.Add(type, 0);
                }
                currentMetricValues[type] = current;
            }
            finally
            {
                controlValuesLock.Release();
            }
        }

        /// <summary>
        /// Metric time recording starts for the new mode even when the change level itself is kept.
        /// </summary>
        void HandleChangeMode(ScalingMode modeChange)
        {
            Log.Info("ScalingControl", $"{className}:{nameof(HandleChangeMode)}  modeChange={modeChange}");

            switch (modeChange)
            {
                case ScalingMode.SmartAdjust:
                    InWorkoutMetricsManager?.StartRecordingMetricTime(InWorkoutMetric.TimeSmartAdjustEnabled);
                    break;
                case ScalingMode.ActivePulse:
                    InWorkoutMetricsManager?.StartRecordingMetricTime(InWorkoutMetric.TimeActivePulseEnabled);
                    break;
                case ScalingMode.Legacy:
                    InWorkoutMetricsManager?.StartRecordingMetricTime(InWorkoutMetric.Legacy);
                    break;
                case ScalingMode.Manual:
                    InWorkoutMetricsManager?.StartRecordingMetricTime(InWorkoutMetric.Manual);
                    break;
            }

            IChangeLevel newChangeLevel = changeLevelFactory.ChangeLevel(modeChange);
            // Compared by reference: if the factory returns the instance already running, it is
            // neither stopped nor restarted.
            if (newChangeLevel == runningChangeLevel)
                return;

            // The old change level is stopped before the new one starts, so only one runs at a
            // time.
            runningChangeLevel?.Stop();
            runningChangeLevel = newChangeLevel;
            runningChangeLevel.Start();
        }

        /// <summary>
        /// Nothing is counted unless Legacy or Manual is enabled. Once that holds, a Grade change
        /// on an aerobic machine always returns early and is not counted.
        /// </summary>
        private void ShowTurnOnSmartAdjustMessage(MetricType metricType)
        {
            if (!workoutFeatureService.IsScalingModeEnabled(ScalingMode.Legacy) &&
                !workoutFeatureService.IsScalingModeEnabled(ScalingMode.Manual))
            {
                return;
            }

            if (metricType == MetricType.Grade && console.ConsoleInfo.MachineType.IsAerobicMachine())
            {
                if (workoutFeatureService.IsScalingModeEnabled(ScalingMode.Legacy) ||
                    workoutFeatureService.IsScalingModeEnabled(ScalingMode.Manual))
                {
                    return;
                }
            }

            // The counter is never reset here. Prompts fire on the 2nd, 5th and 10th counted
            // change, and no prompts come after the 10th.
            userChangeLegacyManualCount++;
            switch (userChangeLegacyManualCount)
            {
                case 2:
                case 5:
                case 10:
                    inAppNotificationService.Post(new CoachingMessageNotificationData(HowlSmartAdjustType.TurnOnSmartAdjust), false);
                    break;
            }
        }

        public IObservable<(MetricType ChangeType, string DebugScaleLevel)> DebugScaleLevels => this._DebugScaleLevels;

        /// <summary>
        /// Moves the workout scale one step up through the adapter.
        /// </summary>
        public void ScaleUp()
        {
            ControlAdapter.ChangeWorkoutScaleBy(1, false);
        }

        public void ScaleDown()
        {
            ControlAdapter.ChangeWorkoutScaleBy(-1, false);
        }

        /// <summary>
        /// Used only for log text. Values are formatted with at most two decimals, so 3.456 becomes
        /// "3.46"; for non-metric users, Cadence goes through the kph-to-mph conversion to one
        /// decimal.
        /// </summary>
        String DebugMetricValue(MetricType metric, Double value)
        {
            if (!isMetric && metric == MetricType.Cadence)
            {
                return $"{UnitUtil.EnsureMph(SpeedUnit.Kph, (Double)value, 1)}";
            }

            return $"{value:0.##}";
        }
    }
}
