/*
 * Decides whether SmartAdjust and ActivePulse scaling may be used and fronts the
 * ScalingModeStateMachine that tracks the workout's scaling mode. It builds two
 * AllowedConsoleTypes lists from the SmartAdjust and ActivePulse device flags. It owns the two
 * on/off subjects it hands to the state machine and exposes them as observables. WorkoutStarting
 * stores the workout, context and console type, then feeds the availability checks computed from
 * them into the machine. Later scaling queries and TurnMode calls go straight to the machine.
 */
using System;
using System.Reactive.Subjects;
using Akavache;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Support;
using fenreVio.Formatters;
using fenreVio.Logger;
using Shire.Core.Api.FenreVio.DataObjects;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.ShireMvx;
using Shire.Core.Util;
using ConsoleType = Pelrenia.Core.ConsoleType;
using Shire.Core.Charts;

namespace Shire.Core.Services
{
    public class WorkoutFeatureService : IWorkoutFeatureService
    {
        private static readonly string className = "WorkoutFeatureService";

        private readonly IFenrevioApiService fenrevioApiService;
        private readonly AllowedConsoleTypes activePulseAllowedConsoleTypes;
        private readonly AllowedConsoleTypes smartAdjustAllowedConsoleTypes;
        private readonly IDeviceInformation deviceInfo;
        private readonly ScalingModeStateMachine scalingModeMachine;

        private Workout currentWorkout;
        private Workout.WorkoutContext currentContext;
        private ConsoleType currentConsoleType;

        private bool IsTablet => deviceInfo.IsTablet;

        /// <summary>
        /// False when there is no API service or no authenticated user.
        /// </summary>
        private bool PremiumUser => fenrevioApiService?.CurrentlyAuthenticatedUser?.Premium ?? false;

        private Subject<bool> _whenSmartAdjustModeChanged = new Subject<bool>();

		public IObservable<bool> WhenSmartAdjustModeChanged =>  _whenSmartAdjustModeChanged;

        private Subject<bool> _whenActivePulseModeChanged = new Subject<bool>();

		public IObservable<bool> WhenActivePulseModeChanged => _whenActivePulseModeChanged;

		public Subject<MetricType> UserChangedMetric { get; } = new Subject<MetricType>();

		public bool HeartRateMonitorConnected
        {
			get => scalingModeMachine.HeartRateMonitorConnected;
			// Setting this can switch the scaling mode, since the state machine reacts to monitor
			// changes.
			set => scalingModeMachine.HeartRateMonitorConnected = value;
		}

        public ScalingMode SavedScalingMode => scalingModeMachine.Saved;

        public IObservable<ScalingMode> WhenScalingModeChanged => scalingModeMachine.WhenModeChanged;

        public ScalingMode ScalingMode => scalingModeMachine.Current;

        public WorkoutFeatureService(IFeatureFlagManager flagManager, IDeviceInformation deviceInfo, IFenrevioApiService fenrevioApiService)
        {
            this.deviceInfo = deviceInfo;
            this.fenrevioApiService = fenrevioApiService;
            scalingModeMachine = new ScalingModeStateMachine(_whenActivePulseModeChanged, _whenSmartAdjustModeChanged);

			activePulseAllowedConsoleTypes = new AllowedConsoleTypes(flagManager, FeatureFlags.ActivePulseDevices);
			smartAdjustAllowedConsoleTypes = new AllowedConsoleTypes(flagManager, FeatureFlags.SmartAdjustDevices);

			// Fills both lists once up front; each IsAllowed call re-reads its flag anyway.
			InitializeAllowedConsoleTypes();
        }

        public void WorkoutStarting(Workout workout, Workout.WorkoutContext context, ConsoleType consoleType, bool activePulseEnabled, bool smartAdjustEnabled = true, bool recoveryWorkout = false)
        {
            // The fields are stored first because IsActivePulseAvailableInWorkout and
            // IsSmartAdjustAvailableInWorkout read them.
            currentWorkout = workout;
            currentContext = context;
            currentConsoleType = consoleType;

            scalingModeMachine.WorkoutStarting(IsActivePulseAvailableInWorkout(), IsSmartAdjustAvailableInWorkout(), activePulseEnabled,
                smartAdjustEnabled, recoveryWorkout);
        }

        public bool IsScalingAvailable(Workout workout, Workout.WorkoutContext context, ConsoleType? consoleType) {
			// The ActivePulse check repeats every SmartAdjust condition and adds the ActivePulse
			// list, so it runs, and logs, only when the SmartAdjust check has returned false.
			return IsSmartAdjustAvailable(workout, context, consoleType) || IsActivePulseAvailable(workout, context, consoleType);
		}

		/// <summary>
		/// Checks only the console list and, unless checkUser is false, premium status; workout,
		/// device and context are not considered.
		/// </summary>
		public bool IsSmartAdjustAvailable(ConsoleType? consoleType, bool checkUser = true)
		{
			return smartAdjustAllowedConsoleTypes.IsAllowed(consoleType) && IsUserPremiumCheck(checkUser);
		}

		/// <summary>
		/// ActivePulse needs the console on both lists, so a type missing from the SmartAdjust flag
		/// never qualifies.
		/// </summary>
		public bool IsActivePulseAvailable(ConsoleType? consoleType, bool checkUser = true)
		{
			return IsSmartAdjustAvailable(consoleType, checkUser) &&
				   activePulseAllowedConsoleTypes.IsAllowed(consoleType) && IsUserPremiumCheck(checkUser);
		}

		public bool IsActivePulseAvailableInWorkout()
        {
            return IsActivePulseAvailable(currentWorkout, currentContext, currentConsoleType);
        }

        public bool IsSmartAdjustAvailableInWorkout()
        {
            return IsSmartAdjustAvailable(currentWorkout, currentContext, currentConsoleType);
        }

        public bool IsScalingModeEnabled(ScalingMode mode)
        {
            return scalingModeMachine.IsModeEnabled(mode);
        }

        public void TurnMode(ScalingMode mode, bool on)
        {
            scalingModeMachine.TurnMode(mode, on);
        }

		private bool IsUserPremiumCheck(bool checkUser = true)
		{
			// Passing false skips the premium requirement; for example, checkUser false with a
			// non-premium user returns true.
			return !checkUser || PremiumUser;
        }

		private bool IsSmartAdjustAvailable(Workout workout, Workout.WorkoutContext context, ConsoleType? consoleType)
		{
			// The null check comes first so that short-circuiting keeps IsNonScalingWorkout and
			// IsVideoWorkout from reading a null workout. All conditions must hold: a tablet, a
			// premium user, a scaling workout, an allowed console and a video workout.
			var value = (workout != null) &&
						IsTablet &&
						IsUserPremiumCheck() &&
						!IsNonScalingWorkout(workout, context) &&
						smartAdjustAllowedConsoleTypes.IsAllowed(consoleType) && workout.IsVideoWorkout();

			Log.Info("Workout", $"{className}:IsSmartAdjustAvailable: {value}  {this}");

			return value;
		}

		private bool IsActivePulseAvailable(Workout workout, Workout.WorkoutContext context, ConsoleType? consoleType)
        {
            // Same conditions as the SmartAdjust check, plus membership of the ActivePulse console
            // list.
            var value = (workout != null) &&
                        IsTablet &&
                        IsUserPremiumCheck() &&
                        !IsNonScalingWorkout(workout, context) &&
						workout.IsVideoWorkout() &&
                        smartAdjustAllowedConsoleTypes.IsAllowed(consoleType) &&
                        activePulseAllowedConsoleTypes.IsAllowed(consoleType);

			// A null console type logs as an empty name.
			Log.Info("Workout", $"{className}:IsActivePulseAvailable: consoleType={consoleType.ToString().ToLower()} result={value}  {this}");

            return value;
        }

        public bool ShouldUseLycanStartingLevel(Workout workout)
        {
            // The workout must not be null; video workouts get true.
            var value = workout.IsVideoWorkout();

			Log.Info("Workout", $"{className}:ShouldUseLycanStartingLevel: {value}  {this}");

            return value;
        }

        protected bool IsNonScalingWorkout(Workout workout, Workout.WorkoutContext context)
        {
            // HR test workouts, Google Map, manual and strength workouts, and the scheduled live
            // and pre contexts are all excluded from scaling.
            return HRTrainingService.IsHRTestWorkoutId(workout.Id) || workout.IsGoogleMap ||
                   workout.IsManual() || workout.IsStrengthWorkout() || context == Workout.WorkoutContext.ScheduledLive ||
                   context == Workout.WorkoutContext.ScheduledPre;
        }

        protected void InitializeAllowedConsoleTypes()
        {
			activePulseAllowedConsoleTypes.InitializeAllowedConsoleTypes();
			smartAdjustAllowedConsoleTypes.InitializeAllowedConsoleTypes();
		}

		public override string ToString()
		{
			// Appended to the availability log lines, so they show the scaling mode at check time.
			return $"[WorkoutFeatureService ScalingMode={this.ScalingMode}]";
		}

		private bool _showDebugPulseChangeLevelView;

		public bool ShowDebugPulseChangeLevelView
		{
			get => _showDebugPulseChangeLevelView;
			set
			{
				// Subscribers hear only actual changes, not repeated sets of the same value.
				if (value != _showDebugPulseChangeLevelView)
				{
					_showDebugPulseChangeLevelView = value;
					_whenShowDebugPulseChangeLevelView.OnNext(value);
				}
			}
		}

		protected Subject<bool> _whenShowDebugPulseChangeLevelView = new Subject<bool>();

		public IObservable<bool> WhenShowDebugPulseChangeLevelView => _whenShowDebugPulseChangeLevelView;
	}
}
