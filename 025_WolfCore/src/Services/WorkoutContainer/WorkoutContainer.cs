/*
 * Gathers everything one running workout needs into one object: console, workout runner, stats,
 * remaining estimates, chart data, console configuration, heart-rate helper, music service and
 * volume interactor. The constructor takes the core pieces and builds the heart-rate helper
 * itself, while the settable pieces (configuration, chart data, recovery manager, volume
 * interactor) are filled in by the factory afterwards. It subscribes to the console's state
 * changes and, on each one, recomputes whether the volume screen may be shown. Supports filters
 * hardware-dependent items against the console's capabilities and the workout's target type, and
 * Dispose tears down the owned pieces and subscriptions.
 */
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using Shire.Core.Ble.HeartRate;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Interfaces;
using Shire.Core.Services;
using Shire.Core.Services.Playback;
using Shire.Core.Util.Extensions;
using System;
using Pelrenia.Core.Util;
using System.Collections.Generic;
using System.Linq;
using Wolf.Core.Models;
using Wolf.Core.Services.Charts;
using Wolf.Core.Services.WorkoutContainer.Configurations;
using Wolf.Core.Util;
using Pelrenia.Core.Console;
using Pelrenia.Core.HeartRate;
using Wolf.Core.Music.Stock;
using Pelrenia.Core;
using Pelrenia.Core.Util;

namespace Wolf.Core.Services.WorkoutContainer
{
    /// <summary>
    /// Only IsMetric raises a property-change notification from this class; the other properties
    /// change silently.
    /// </summary>
    public class WorkoutContainer : MvvmCross.Core.ViewModels.MvxNotifyPropertyChanged, IWorkoutContainer
    {
        #region Init
        public FenreVioProConsole Console { get; }
        public IWorkoutRunner WorkoutRunner { get; }
        public ConsoleStateStats Stats { get; }
        public IConsoleConfiguration ConsoleConfiguration { get; set; }
        public IDisposable RecoveryStateManager { get; set; }

        public IRemainingWorkoutEstimates RemainingEstimates { get; }
        public Workout Workout { get; protected set; }
        public InWorkoutChartDataProvider ChartData { get; set; }
        public Mix RecommendedPopMix { get; set; }

        /// <summary>
        /// RecommendedPopMix takes precedence: with a mix set, its StreamUrl is returned even if
        /// the workout has its own music; otherwise the metadata's Audio when HasMusic is true,
        /// else null.
        /// </summary>
        public string WorkoutAudioUrl
        {
            get
            {
                if (RecommendedPopMix != null)
                    return RecommendedPopMix.StreamUrl;
                if (Workout.HasMusic())
                    return Workout?.Metadata?.Audio;

                return null;
            }
        }

        /// <summary>
        /// Follows the same order of checks as WorkoutAudioUrl but only reports presence, so a mix
        /// whose StreamUrl is null still counts as audio.
        /// </summary>
        public bool WorkoutHasAudio()
        {
            if (RecommendedPopMix != null)
                return true;
            if (Workout.HasMusic())
                return true;
            return false;
        }

        bool _isMetric;
        /// <summary>
        /// Decided by the runtime type of Console, not by any console info flag.
        /// </summary>
        public bool IsInEquipmentlessWorkout => Console is Shire.Core.FitPro.Console.Equipmentless.IEquipmentlessConsole;

        /// <summary>
        /// Resolved from the MvvmCross container on each access; null when no IMediaService is
        /// registered.
        /// </summary>
        public Wolf.Core.Media.IMediaService Media =>
            MvvmCross.Platform.Mvx.TryResolve(out Wolf.Core.Media.IMediaService media) ? media : null;

        public bool IsMetric
        {
            get
            {
                return _isMetric;
            }
            protected set
            {
                // The equality check keeps a repeated assignment from raising a notification;
                // since _isMetric starts false, the constructor's assignment raises one only when
                // isMetric is true.
                if (value != _isMetric)
                {
                    _isMetric = value;
                    RaisePropertyChanged(() => IsMetric);
                }
            }
        }

        /// <summary>
        /// Starts false; UpdateMusicAvailability sets it as the console changes state.
        /// </summary>
        public readonly BooleanCycle _volumeScreenAvailable = new BooleanCycle(false);
        public BooleanCycle VolumeScreenAvailable => _volumeScreenAvailable;

        public double UserWeightKgs { get; }
        public double UserHeightMeters { get; }

        public bool WorkoutHasPopMusic { get; private set; }

        /// <summary>
        /// Subscription to the console's state-change stream, replaced in SetupStateChangeSub and
        /// released in Dispose.
        /// </summary>
        IDisposable stateChangedSub;
        IDisposable musicInfoServiceSub;

        public Shire.Core.Ble.HeartRate.IHeartRateHelper HeartRateHelper { get; protected set; }

        public IWorkoutMusicInfoService MusicInfoService { get; private set; }

        public bool IsRecoveryWorkout { get; set; }

        public IInWorkoutSystemVolumeInteractor InWorkoutSystemVolumeInteractor { get; set; }

        public string ProgramId { get; set; }

        public string ChallengeId { get; set; }

        public bool PauseOverrideSupported => CheckPauseOverrideSupportedByConsoleAndWorkoutTypes();

        /// <summary>
        /// Five zones listed from the largest first value (170) down to 90, paired with 5 down to
        /// 1; the last one uses a transparent colour while the other four share one named colour.
        /// </summary>
        public List<HeartRateZoneModel> HeartRateZones { get; } = new List<HeartRateZoneModel>
        {
            new HeartRateZoneModel(170,5, Controls.Colors.Named2E31340C),
            new HeartRateZoneModel(150,4, Controls.Colors.Named2E31340C),
            new HeartRateZoneModel(130,3, Controls.Colors.Named2E31340C),
            new HeartRateZoneModel(110,2, Controls.Colors.Named2E31340C),
            new HeartRateZoneModel(90,1, System.Drawing.Color.Transparent)
        };


        public WorkoutContainer(
            FenreVioProConsole console,
            IWorkoutRunner runner,
            ConsoleStateStats stats,
            IRemainingWorkoutEstimates remainingEstimates,
            Workout workout,
            bool isMetric,
            double userWeightKgs,
            double userHeightMeters,
            Shire.Core.Ble.Scan.IScanner scanner,
            Pelrenia.Core.Ble.Service.IBleRadioStatusService bluetoothStatusService,
            bool workoutHasPopMusic = false,
            Mix recommendedMix = null,
            IWorkoutMusicInfoService musicInfoService = null)
        {
            Console = console;
            WorkoutRunner = runner;
            Stats = stats;
            RemainingEstimates = remainingEstimates;
            Workout = workout;
            IsMetric = isMetric;
            UserWeightKgs = userWeightKgs;
            UserHeightMeters = userHeightMeters;
            // The helper is created here rather than injected, so the container owns it and
            // disposes it in Dispose.
            HeartRateHelper = new Shire.Core.Ble.HeartRate.HeartRateHelper(scanner, console, bluetoothStatusService);
            WorkoutHasPopMusic = workoutHasPopMusic;
            MusicInfoService = musicInfoService;
            RecommendedPopMix = recommendedMix;

            // The subscription is set up first, then availability is computed once from the
            // console's latest state so it is correct before any change arrives.
            SetupStateChangeSub();
            UpdateMusicAvailability();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns false as soon as any requirement fails: missing console info or item, a required
        /// capability (kph, incline, resistance, gear) the console cannot set, vertical net or gain
        /// on an elliptical or unsupported console, a goal-based item in a manual workout, a time-
        /// or distance-based hiding rule, or a missing bit field. Flags compared with == true treat
        /// null as not required.
        /// </summary>
        public bool Supports(IHardwareDependent hardwareDependentItem)
        {
            var consoleInfo = Console?.ConsoleInfo;
            if (consoleInfo == null || hardwareDependentItem == null) return false;

            if (!consoleInfo.CanSetKph && hardwareDependentItem.RequiresKph == true) return false;
            if (!consoleInfo.CanSetIncline && hardwareDependentItem.RequiresIncline == true) return false;
            if (!consoleInfo.CanSetResistance && hardwareDependentItem.RequiresResistance == true) return false;
            if (!consoleInfo.CanSetGear && hardwareDependentItem.RequiresGear == true) return false;

            if (hardwareDependentItem.RequiresVerticalNet == true && (consoleInfo.MachineType == ConsoleType.Elliptical
                                                                   || !consoleInfo.SupportsVerticalNet)) return false;

            if (hardwareDependentItem.RequiresVerticalGain == true && (consoleInfo.MachineType == ConsoleType.Elliptical
                                                                    || !consoleInfo.SupportsVerticalGain)) return false;

            if (Workout.IsManual() && hardwareDependentItem.IsGoalBased == true) return false;
            if (hardwareDependentItem.HideWhenTimeBased == true && Workout.Target == Workout.TargetType.Seconds) return false;

            // CountSafe guards a null list; each required bit field must appear in the primary
            // device's supported set, e.g. requiring two fields when the device lists only one of
            // them returns false.
            if (hardwareDependentItem.RequiredBitFields.CountSafe() > 0)
                foreach (var required in hardwareDependentItem.RequiredBitFields)
                    if (!Console.EquipmentConsole.PrimaryDevice.SupportedBitFields.Contains(required))
                        return false;

            // Distance-based hiding applies only on rowers: a meters-target workout on a treadmill
            // still shows the item.
            if (hardwareDependentItem.HideWhenDistanceBased == true
             && Workout.Target == Workout.TargetType.Meters
             && consoleInfo.MachineType == ConsoleType.Rower) return false;

            if (hardwareDependentItem.HideWhenTimeBased == true && Workout.Target == Workout.TargetType.Seconds) return false;

            return true;
        }


        /// <summary>
        /// Returns TRUE if the console supports pause override and either its type allows pause override for all workouts or the workout is a video workout
        /// </summary>
        /// <returns></returns>
        private bool CheckPauseOverrideSupportedByConsoleAndWorkoutTypes()
        {
            // Comparing to true makes a null console return false as well.
            if (Console?.SupportsPauseOverride != true)
                return false;

            if (Console?.ConsoleInfo?.MachineType.ConsoleTypeAllowsPauseOverrideForAllWorkoutTypes() == true)

                return true;

            if (Workout?.IsVideoWorkout() == true)
                return true;

            return false;
        }

        void UpdateMusicAvailability()
        {
            // A missing console or basic info leaves state null, which hides the volume screen
            // just like an unlisted state.
            var state = Console?.LatestBasicInfo?.CurrentState;
            if (!state.HasValue || !validStatesForVolumeScreen.Contains(state.Value))
            {
                _volumeScreenAvailable.SetFalse();
                return;
            }

            // Within a valid state, the screen is offered for video workouts or any workout whose
            // metadata carries a non-blank audio value.
            _volumeScreenAvailable.Value = Workout?.IsVideoWorkout() == true
                                        || !string.IsNullOrWhiteSpace(Workout?.Metadata?.Audio);

            // In AskForSetup only metadata audio counts: a video workout with blank Audio gets
            // false here but true in Paused.
            if (state == ConsoleState.AskForSetup && string.IsNullOrWhiteSpace(Workout?.Metadata?.Audio))
            {
                _volumeScreenAvailable.Value = false;
            }

        }

        /// <summary>
        /// States in which the volume screen may appear; any other state, or none, hides it.
        /// </summary>
        static readonly ConsoleState[] validStatesForVolumeScreen = new ConsoleState[] {
            ConsoleState.UserIsWorkingOut,
            ConsoleState.Paused,
            ConsoleState.UsefulIdle,
            ConsoleState.ShortSafetyPause,
            ConsoleState.UserSafetyPause,
            ConsoleState.AskForSetup,
            ConsoleState.Running, ConsoleState.Pause, ConsoleState.SafetyPause, // the same states as a FitPro1 console names them
        };

        void SetupStateChangeSub()
        {
            // Disposing the old subscription first keeps a repeated call from leaving two handlers
            // attached.
            stateChangedSub?.Dispose();
            stateChangedSub = Console?.WhenStateChanged?.SubscribeWithErrorLogging(HandleConsoleStateChanged);
        }

        void HandleConsoleStateChanged(Shire.Core.FitPro.Console.StateChange stateChange)
        {
            UpdateMusicAvailability();
        }

        #region IDisposable implementation
        /// <summary>
        /// Disposes the runner, stats, configuration, estimates, chart data and recovery manager,
        /// then the heart-rate helper, music service and volume interactor, and the subscriptions
        /// last. Workout, ChartData and MusicInfoService are cleared so later reads get null.
        /// Null-conditional calls let it run on a partly filled container.
        /// </summary>
        public void Dispose()
        {
            Log.Trace("Workout", "Disposing workout container");

            WorkoutRunner?.Dispose();
            Stats?.Dispose();
            ConsoleConfiguration?.Dispose();
            RemainingEstimates?.Dispose();
            ChartData?.Dispose();
            RecoveryStateManager?.Dispose();

            ChartData = null;
            Workout = null;

            HeartRateHelper?.Dispose();
            MusicInfoService?.Dispose();
            InWorkoutSystemVolumeInteractor?.Dispose();
            MusicInfoService = null;
            musicInfoServiceSub?.Dispose();
            musicInfoServiceSub = null;
            stateChangedSub?.Dispose();
            stateChangedSub = null;
        }
        #endregion
        #endregion
    }
}
