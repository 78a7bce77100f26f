/*
 * Decides which workout scaling features are available and tracks the active ScalingMode.
 * Availability can be checked per console type (optionally for the user too), per workout and
 * context, or within the running workout. WorkoutStarting passes the starting flags, TurnMode
 * switches a mode on or off, and observables report changes to the mode, SmartAdjust, ActivePulse
 * and the debug view. UserChangedMetric is a Subject, so callers can both push metric changes into
 * it and subscribe to them.
 */
using System;
using fenreVio.Api.DataObjects;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.FitPro.Equipment.DataObjects;
using System.Reactive.Subjects;
using Pelrenia.Core;

namespace Shire.Core.Services
{
    /// <summary>
    /// Legacy through HeartRateMonitor are 0 to 4; ZoneRange and TrainingMode are aliases of
    /// SmartAdjust (2), and RawBpn is an alias of ActivePulse (3).
    /// </summary>
    public enum ScalingMode
    {
        Legacy,
        Manual,
        SmartAdjust,
        ActivePulse,
        HeartRateMonitor,
        ZoneRange = SmartAdjust,
        RawBpn = ActivePulse,
        TrainingMode = SmartAdjust
    }
    public interface IWorkoutFeatureService
    {
        bool IsActivePulseAvailable(ConsoleType? consoleType, bool checkUser = true);
        bool IsSmartAdjustAvailable(ConsoleType? consoleType, bool checkUser = true);
        bool IsScalingAvailable(Workout workout, Workout.WorkoutContext context, ConsoleType? consoleType);
        bool IsActivePulseAvailableInWorkout();
        bool IsSmartAdjustAvailableInWorkout();
        bool HeartRateMonitorConnected { get; set; }

        void WorkoutStarting(Workout workout, Workout.WorkoutContext context, ConsoleType consoleType, bool activePulseEnabled, bool smartAdjustEnabled, bool recoveryWorkout = false);
        bool ShouldUseLycanStartingLevel(Workout workout);
        ScalingMode ScalingMode { get; }
        IObservable<ScalingMode> WhenScalingModeChanged { get; }
        bool IsScalingModeEnabled(ScalingMode mode);
        void TurnMode(ScalingMode mode, bool on);

        IObservable<bool> WhenSmartAdjustModeChanged { get; }
        IObservable<bool> WhenActivePulseModeChanged { get; }
        Subject<MetricType> UserChangedMetric { get; }
 
        bool ShowDebugPulseChangeLevelView { get; set; }
        IObservable<bool> WhenShowDebugPulseChangeLevelView { get; }

        ScalingMode SavedScalingMode { get; }
    }
}
