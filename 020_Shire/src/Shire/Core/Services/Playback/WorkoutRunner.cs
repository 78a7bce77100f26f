/*
 * Drives a fitness console through an optional warm-up, the main workout and an optional
 * cool-down, sending each phase's time-zero control values to the console and building a control
 * adapter per phase for later changes. Each phase start runs CleanUp, checks the console state
 * against an allowed list and sends the start command unless the console is already in that phase.
 * It then finishes set-up at once, or on the first state change into that phase. Console state
 * drives the transitions: Running ends the warm-up, CoolDown or reaching the target starts the
 * cool-down, and Idle or Results ends it. User changes on the console during the running workout
 * switch on the matching override decorators, and a runner built while the console is mid-workout
 * resumes that phase.
 */
#region

using System;
using System.Threading.Tasks;
using Shire.Core.Services.Playback.ChangeLevel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Shire.Core.Extensions;
using Shire.Core.Services.Playback.Decorators;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using fenreVio.Mathematics;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Console.BitFields;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.Communication;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Units;
using MathNet.Numerics;
using MoreLinq;
using MvvmCross.Platform;
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Communication;
using UnitConversion;
using Pelrenia.Core.Util;
using Pelrenia.Core;
using Shire.Core.Hollywood;
using SpeedUnit = UnitConversion.SpeedUnit;

#endregion

namespace Shire.Core.Services.Playback
{
    /// <summary>
    /// Implements both its own synchronous members and the task-based IWorkoutRunner members, which
    /// wrap the synchronous calls in completed tasks.
    /// </summary>
    public class WorkoutRunner : IWorkoutRunner, IDisposable
    {
        #region Constants

        /// <summary>
        /// Speed in metres per second that StartCooldown uses as the upper cap on the speed carried
        /// over from the console, and as the value when the console reports no positive speed.
        /// </summary>
        private const double MIN_MPS = 0.89408;

        private readonly IDictionary<Workout.TargetType, double> FollowWorkoutMarginTable = new Dictionary
            <Workout.TargetType, double>
        {
            {Workout.TargetType.Calories, 1},
            {Workout.TargetType.Meters, 1},
            {Workout.TargetType.Seconds, 2.1}
        };

        /// <summary>
        /// Phase timeouts sent to the console by Start; a phase workout's TargetValue replaces the
        /// default but is never allowed below the matching minimum (see GetTimeoutSeconds).
        /// </summary>
        private readonly int DefaultWarmUpTimeoutSeconds = (int) TimeSpan.FromMinutes(3).TotalSeconds;
        private readonly int DefaultCoolDownTimeoutSeconds = (int) TimeSpan.FromMinutes(3).TotalSeconds;
        private readonly int DefaultPauseTimeoutSeconds = (int) TimeSpan.FromMinutes(10).TotalSeconds;

        private readonly int MinimumWarmUpTimeoutSeconds = (int) TimeSpan.FromMinutes(1).TotalSeconds;
        private readonly int MinimumCoolDownTimeoutSeconds = (int) TimeSpan.FromMinutes(1).TotalSeconds;
        private readonly int MinimumPauseTimeoutSeconds = (int) TimeSpan.FromMinutes(1).TotalSeconds;

        public TimeSpan AutoChangeThreshold { get; } = TimeSpan.FromMilliseconds(1000);

        #endregion

        #region Fields

        /// <summary>
        /// Maps a metric reported by the console to the workout control type a user override
        /// decorator governs; a metric missing here never counts as overridable. Kph maps to Mps
        /// because workout speed controls hold metres per second, as the conversion in
        /// GetFirstValues shows.
        /// </summary>
        private static readonly IDictionary<MetricChange.MetricType, Workout.Control.ControlType>
            MetricControlTypeTable = new Dictionary<MetricChange.MetricType, Workout.Control.ControlType>
            {
                {MetricChange.MetricType.Grade, Workout.Control.ControlType.Incline},
                {MetricChange.MetricType.Kph, Workout.Control.ControlType.Mps},
                {MetricChange.MetricType.Resistance, Workout.Control.ControlType.Resistance},
                {MetricChange.MetricType.Gear, Workout.Control.ControlType.Gear}
            };

        /// <summary>
        /// Every one of these is disposed and nulled in CleanUp, which each phase start calls
        /// first, so handlers set up for one phase do not keep firing into the next.
        /// </summary>
        private IDisposable followWorkoutMetricChangedSub;
        private IDisposable restoredPauseEndedSub;
        private IDisposable warmupStartedSub;
        private IDisposable workoutStartedSub;
        private IDisposable cooldownStartedSub;
        private IDisposable stateSubscriber;
        private IDisposable commandCommItemResultSub;
        private IDisposable controlValueChangedOnConsoleSub;
        /// <summary>
        /// Emits null whenever a hooked user override decorator raises PropertyChanged; subscribers
        /// learn only that something changed, not which decorator or property.
        /// </summary>
        protected readonly Subject<object> _whenOverrideDecoratorChanged = new Subject<object>();
        /// <summary>
        /// Converts the workout's target kind to the goal type Start sends to the console; a Target
        /// not listed here makes the indexer throw KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<Workout.TargetType, WorkoutGoal> TargetToGoalType = new Dictionary
            <Workout.TargetType, WorkoutGoal>
        {
            {Workout.TargetType.Meters, WorkoutGoal.Meters},
            {Workout.TargetType.Seconds, WorkoutGoal.Seconds},
            {Workout.TargetType.Calories, WorkoutGoal.Calories}
        };

        /// <summary>
        /// States from which StartWarmup may proceed; WarmUp is needed because recovery calls
        /// StartWarmup while the console is already warming up.
        /// </summary>
        private readonly List<ConsoleState> acceptableStartWarmUpStates = new List<ConsoleState>
        {
            ConsoleState.Idle,
            ConsoleState.WarmUp,
            ConsoleState.Pause
        };

        /// <summary>
        /// StartWorkout accepts Running as well, because recovery into a running workout calls it
        /// without sending a new start command.
        /// </summary>
        private readonly List<ConsoleState> acceptableStartWorkoutStates = new List<ConsoleState>
        {
            ConsoleState.Idle,
            ConsoleState.WarmUp,
            ConsoleState.Running,
            ConsoleState.Pause,
            ConsoleState.PauseOverride
        };

        /// <summary>
        /// Checked by StartCooldown and also by the target-reached filter in SetupStateSubscriber,
        /// so reaching the target triggers a cool-down only while the console is in one of these
        /// states.
        /// </summary>
        private readonly List<ConsoleState> acceptableStartCoolDownStates = new List<ConsoleState>
        {
            ConsoleState.Running,
            ConsoleState.CoolDown,
            ConsoleState.Pause,
            ConsoleState.PauseOverride
        };

        /// <summary>
        /// States in which the constructor treats the console as mid-workout. Pause is deferred
        /// until the console leaves it, and PauseOverride reaches Recover's default branch, which
        /// only logs.
        /// </summary>
        private readonly List<ConsoleState> acceptableRecoveryStates = new List<ConsoleState>
        {
            ConsoleState.WarmUp,
            ConsoleState.Running,
            ConsoleState.CoolDown,
            ConsoleState.Pause,
            ConsoleState.PauseOverride
        };

        /// <summary>
        /// FinishWarmup throws unless the console is in one of these states.
        /// </summary>
        private readonly List<ConsoleState> acceptableFinishWarmupStates = new List<ConsoleState>
        {
            ConsoleState.WarmUp,
            ConsoleState.Pause
        };

        /// <summary>
        /// FinishWorkout throws unless the console is in one of these states; WarmUp is absent, so
        /// a manual finish during the warm-up is rejected.
        /// </summary>
        private readonly List<ConsoleState> acceptableFinishWorkoutStates = new List<ConsoleState>
        {
            ConsoleState.Running,
            ConsoleState.PauseOverride,
            ConsoleState.Pause
        };

        #endregion

        #region Properties

        public ICompetitionService CompetitionService { get; set; }

        public FenreVioProConsole Console { get; }

        public Workout Warmup { get; }

        public Workout Workout { get; }

        public Workout Cooldown { get; }

        public bool IsMetric { get; }
        public double UserWeightKgs { get; }

        /// <summary>
        /// Each HasStarted flag is set in its phase's post-start callback, that is once the console
        /// reports the phase, not when the start command is sent.
        /// </summary>
        public bool HasStartedWarmup { get; private set; }

        public bool HasStartedWorkout { get; private set; }

        public bool HasStartedCooldown { get; private set; }

        /// <summary>
        /// Built once in the constructor by AddApplicableDecorators and handed to every control
        /// adapter; Dispose disposes and clears it.
        /// </summary>
        public List<IControlDecorator> Decorators { get; }

        /// <summary>
        /// Replaced at each phase start and disposed by CleanUp, so it is null between a CleanUp
        /// and the following post-start callback.
        /// </summary>
        public IControlAdapter ControlAdapter { get; private set; }

        /// <summary>
        /// Read only by Start: null selects the ten-minute default, and smaller values are raised
        /// to the one-minute minimum.
        /// </summary>
        public int? PauseTimeoutSeconds { get; set; }

        public bool VideoLoading { get; set; }

        public IObservable<bool> WhenIsLoadingChanged { get; set; }

        // The names the newer runners (BaseWorkoutRunner) give the same things.
        public WorkoutRunnerContext RunContext { get; set; } = WorkoutRunnerContext.DefaultOnDemandContext;
        public string WolfGeneratedId { get; set; } = Guid.NewGuid().ToString();
        public Workout WarmUp => Warmup;
        public Workout CoolDown => Cooldown;
        public bool HasStartedWarmUp => HasStartedWarmup;
        public bool HasStartedCoolDown => HasStartedCooldown;
        public double WorkoutElapsedSeconds
        {
            get { return Console?.LatestBasicInfo?.TimeSeconds ?? 0; }
            set { }
        }
        public double WorkoutRunningSeconds
        {
            get { return Console?.LatestBasicInfo?.RunningTime ?? 0; }
            set { }
        }
        public IHRTrainingService HRTrainingService { get; set; }
        public IWorkoutChangeLevel WorkoutChangeLevel { get; set; }

        /// <summary>
        /// Nothing to prepare: the constructor sets this runner up.
        /// </summary>
        public void Init()
        {
        }

        /// <summary>
        /// Always yields true. An exception from Start is thrown straight out of this call rather
        /// than stored in the returned task.
        /// </summary>
        Task<bool> IWorkoutRunner.Start()
        {
            Start();
            return Task.FromResult(true);
        }

        public Task StopAsync()
        {
            Stop();
            return Task.CompletedTask;
        }

        public Task FinishWarmUp()
        {
            FinishWarmup();
            return Task.CompletedTask;
        }

        /// <summary>
        /// The completed flag is ignored; the effect is the same as calling FinishWorkout().
        /// </summary>
        Task<bool> IWorkoutRunner.FinishWorkout(bool completed)
        {
            FinishWorkout();
            return Task.FromResult(true);
        }

        /// <summary>
        /// forceNotifications is ignored; all override decorators are enabled the same way.
        /// </summary>
        void IWorkoutRunner.EnableUserOverrides(bool forceNotifications) => EnableUserOverrides();


        public IObservable<object> WhenOverrideDecoratorChanged
        {
            get { return _whenOverrideDecoratorChanged; }
        }


        /// <summary>
        /// True while at least one user override decorator is enabled.
        /// </summary>
        public bool HasUserOverrideEnabled
        {
            get { return Decorators?.Any(x => (x is UserOverrideDecorator) && x.Enabled) == true; }
        }


        /// <summary>
        /// True only after the main workout has started, before the cool-down starts, and while the
        /// console reports Running. Pausing makes it false, which stops both competition moment
        /// recording and automatic override enabling.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                if (HasStartedWorkout && !HasStartedCooldown)
                {
                    return Console?.LatestBasicInfo?.CurrentState == ConsoleState.Running;
                }
                return false;
            }
        }

        #endregion


        #region Constructors

        /// <summary>
        /// Stores the phases, builds the decorators and registers a calorie multiplier decorator on
        /// the console's change manager when the workout defines multipliers. If the console is
        /// already mid-workout, it resumes that phase here instead of waiting for Start.
        /// </summary>
        public WorkoutRunner(FenreVioProConsole console,
            bool isMetric,
            double userWeightKgs,
            Workout workout,
            ICompetitionService competitionService,
            Workout warmup = null,
            Workout cooldown = null,
            IObservable<bool> whenIsLoading = null)
        {
            Console = console;
            Warmup = warmup;
            Workout = workout;
            Cooldown = cooldown;
            IsMetric = isMetric;
            this.UserWeightKgs = userWeightKgs;
            this.CompetitionService = competitionService;
            this.WhenIsLoadingChanged = whenIsLoading;
            // Decorators must be assigned before Recover runs below, because the phase starts it
            // calls pass them to the control adapter and toggle them.
            Decorators = AddApplicableDecorators(workout, console);

            if (workout?.Metadata?.CalorieMultipliers?.Count > 0)
            {
                var decorator = new CalorieMultiplierDecorator(workout.Metadata.CalorieMultipliers);
                // Added to the console-wide change manager, not to Decorators; Dispose removes it
                // from there.
                Console.ChangeManager.Decorators.Add(decorator);
            }

            if (acceptableRecoveryStates.Contains(Console.LatestBasicInfo.CurrentState))
            {
                // Setting recovered turns the later Start call into a no-op, so a resumed session
                // is not restarted; Start would otherwise throw because the console is not Idle.
                recovered = true;
                // we need to wait for the pause to be over before we start
                if (Console.LatestBasicInfo.CurrentState == ConsoleState.Pause)
                {
                    // Waits for the first change out of Pause into another recovery state; a
                    // change to Idle or Results does not match, so no recovery happens then.
                    restoredPauseEndedSub =
                        Console.WhenStateChanged.Where(
                            x => x.Current != ConsoleState.Pause && acceptableRecoveryStates.Contains(x.Current))
                            .Subscribe(x =>
                            {
                                Recover();
                                // The phase start inside Recover has already run CleanUp, which
                                // disposes and nulls this subscription, so this dispose is a no-op
                                // on that path.
                                restoredPauseEndedSub?.Dispose();
                                restoredPauseEndedSub = null;
                            });
                }
                else
                {
                    Recover();
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns one user override decorator per control the workout drives and the console can
        /// set, and none for a manual workout. Speed also needs a workout that is not a map
        /// workout, resistance is skipped on spin bikes, and incline and gear need only workout
        /// controls and console support. Example: a non-map treadmill workout with Mps and Incline
        /// controls on a console that can set kph and incline yields a speed and an incline
        /// decorator.
        /// </summary>
        public static List<IControlDecorator> AddApplicableDecorators(Workout workout,
    FenreVioProConsole console)
        {
            var decorators = new List<IControlDecorator>();
            if (workout != null && workout.IsManual())
            {
                return decorators;
            }
            if ((workout?.IsGoogleMap == false) && workout.HasControlsFor(Workout.Control.ControlType.Mps) &&
                console != null && console.ConsoleInfo?.CanSetKph == true)
            {
                decorators.Add(new UserOverrideSpeedDecorator());
            }

            if (((console == null) || (console.ConsoleInfo?.MachineType != ConsoleType.SpinBike)) &&
                workout.HasControlsFor(Workout.Control.ControlType.Resistance) && console != null &&
                console.ConsoleInfo?.CanSetResistance == true)
            {
                decorators.Add(new UserOverrideResistanceDecorator());
            }

            if (workout.HasControlsFor(Workout.Control.ControlType.Incline) &&
                console != null && console.ConsoleInfo?.CanSetIncline == true)
            {
                decorators.Add(new UserOverrideInclineDecorator());
            }

            if (workout.HasControlsFor(Workout.Control.ControlType.Gear) && console != null &&
                console.ConsoleInfo?.CanSetGear == true)
            {
                decorators.Add(new UserOverrideGearDecorator());
            }
            return decorators;
        }

        /// <summary>
        /// Turns overrides off without resetting values, detaches and disposes each override
        /// decorator, and removes every CalorieMultiplierDecorator from the console's change
        /// manager, not only the one this runner added. It then releases subscriptions and ends the
        /// competition.
        /// </summary>
        public void Dispose()
        {
            DisableUserOverrides(false);
            Decorators?.OfType<UserOverrideDecorator>()
                .Where(x => x != null)
                .ForEach(x =>
                {
                    x.PropertyChanged -= HandleOverrideDecoratorChanged; // remove old handler incase there is one
                    x.Dispose();
                });
            Decorators?.Clear();
            Console.ChangeManager.Decorators.RemoveAll(x => (x is CalorieMultiplierDecorator));
            CleanUp();
            EndCompetition();
        }

        /// <summary>
        /// Disposes the control adapter and every stored subscription, nulling each so repeated
        /// calls do nothing. It does not unhook decorator PropertyChanged handlers or send anything
        /// to the console.
        /// </summary>
        private void CleanUp()
        {
            Log.Trace("Workout", "Cleaning up workout runner");
            ControlAdapter?.Dispose();
            ControlAdapter = null;
            stateSubscriber?.Dispose();
            stateSubscriber = null;
            followWorkoutMetricChangedSub?.Dispose();
            followWorkoutMetricChangedSub = null;
            restoredPauseEndedSub?.Dispose();
            restoredPauseEndedSub = null;
            warmupStartedSub?.Dispose();
            warmupStartedSub = null;
            workoutStartedSub?.Dispose();
            workoutStartedSub = null;
            cooldownStartedSub?.Dispose();
            cooldownStartedSub = null;
            commandCommItemResultSub?.Dispose();
            commandCommItemResultSub = null;
            controlValueChangedOnConsoleSub?.Dispose();
            controlValueChangedOnConsoleSub = null;
        }

        /// <summary>
        /// Set only in the constructor, when the console was found mid-workout.
        /// </summary>
        private readonly bool recovered;

        /// <summary>
        /// Resumes the phase that matches the console state through the normal phase start, which
        /// skips the console start command because the console is already in that phase. Only the
        /// running phase also re-enables every user override.
        /// </summary>
        private void Recover()
        {
            if ((Console?.LatestBasicInfo) == null)
            {
                return;
            }
            Log.Trace("Workout", "Recovering workout");
            switch (Console.LatestBasicInfo.CurrentState)
            {
                case ConsoleState.WarmUp:
                    StartWarmup();
                    break;
                case ConsoleState.Running:
                    StartWorkout();
                    EnableUserOverrides();
                    break;
                case ConsoleState.CoolDown:
                    StartCooldown();
                    break;
                default:
                    Log.Trace("Workout", @"Don't know how to recover workout in state " + Console.LatestBasicInfo.CurrentState);
                    break;
            }
        }


        /// <summary>
        /// Maps the metric to a control type through MetricControlTypeTable and returns false, with
        /// controlType at its default, when the metric is unmapped. Otherwise controlType is set
        /// even when no decorator matches. Example: Kph yields Mps, and the result is true only if
        /// a speed override decorator exists.
        /// </summary>
        public bool HasUserOverrideDecoratorOfType(MetricChange.MetricType metricType, out Workout.Control.ControlType controlType)
        {
            if (!MetricControlTypeTable.TryGetValue(metricType, out controlType))
            {
                return false;
            }

            // An out parameter cannot be captured by a lambda, hence the local copy.
            var localControlType = controlType;
            return Decorators?.OfType<UserOverrideDecorator>()?.Any(x => x?.ControlType == localControlType)
                   == true;
        }

        public bool HasUserOverrideDecoratorOfType(BitField bitField)
        {
            if (Decorators == null)
            {
                return false;
            }
            return Decorators.OfType<UserOverrideDecorator>()?.Any(x => x?.BitField == bitField) == true;
        }

        /// <summary>
        /// Enables every decorator tied to the bit field, including ones already enabled, without
        /// logging.
        /// </summary>
        public void EnableUserOverride(BitField bitField)
        {
            if (Decorators == null)
            {
                return;
            }
            var userOverrideDecorators = Decorators.OfType<UserOverrideDecorator>()?.Where(x => x?.BitField == bitField);
            if (userOverrideDecorators == null)
            {
                return;
            }

            userOverrideDecorators.ForEach(x => { x.Enabled = true; });
        }


        /// <summary>
        /// Only decorators not yet enabled match, so the trace line appears once per decorator that
        /// actually changes.
        /// </summary>
        public void EnableUserOverride(Workout.Control.ControlType controlType)
        {
            if (Decorators == null)
            {
                return;
            }
            var userOverrideDecorators =
                Decorators.OfType<UserOverrideDecorator>()
                    ?.Where(x => x != null && (x.ControlType == controlType && !x.Enabled));
            if (userOverrideDecorators == null)
            {
                return;
            }

            userOverrideDecorators.ForEach(x =>
            {
                x.Enabled = true;
                Log.Trace("Workout", String.Format("Enabling user override: {0}", controlType.ToString()));
            });
        }

        /// <summary>
        /// Enables all override decorators when at least one is disabled; when all are already
        /// enabled nothing is logged.
        /// </summary>
        public void EnableUserOverrides()
        {
            if (Decorators?.OfType<UserOverrideDecorator>()?.Any(x => !x.Enabled) == true)
            {
                Log.Trace("Workout", "Enabling all user overrides");
                Decorators?.OfType<UserOverrideDecorator>()?.ForEach(x => { x.Enabled = true; });
            }
        }

        /// <summary>
        /// Records which control types were overridden before switching every decorator off. With
        /// resetValues, every other control type is passed to ControlAdapter.ResetToLatest, so
        /// user-set controls are left out of the reset; with no adapter, nothing is reset. Example:
        /// with only the incline override enabled, the reset covers every control type except
        /// Incline.
        /// </summary>
        public void DisableUserOverrides(bool resetValues)
        {
            Log.Trace("Workout", "Disabling user overrides");
            var overriddenControlTypes =
                new HashSet<Workout.Control.ControlType>(Decorators?.OfType<UserOverrideDecorator>()?.Where(x => x?.Enabled == true).Select(x => x.ControlType));

            Decorators?.OfType<UserOverrideDecorator>()?.ForEach(x => { x.Enabled = false; });

            if (resetValues)
            {
                var controlTypesToReset =
                    Enum.GetValues(typeof(Workout.Control.ControlType)) as IEnumerable<Workout.Control.ControlType>;
                controlTypesToReset = controlTypesToReset.Where(x => !overriddenControlTypes.Contains(x));
                ControlAdapter?.ResetToLatest(controlTypesToReset);
            }
        }

        /// <summary>
        /// Requires an Idle console and throws otherwise. It sends weight, goal and timeouts,
        /// starts the competition, then enters the warm-up if one exists or goes straight to the
        /// workout.
        /// </summary>
        public void Start()
        {
            if (recovered)
            {
                return;
            }
            Log.Trace("Workout", "starting workout");
            if (Console.LatestBasicInfo.CurrentState != ConsoleState.Idle)
            {
                throw new Exception(
                    $"Console not in an idle state to start a workout. The console instead is in state: {Console.LatestBasicInfo.CurrentState}");
            }

            Log.Trace("Workout", "setting preworkout info to the console");
            // Example: a warm-up with TargetValue 45 gives max(45, 60) = 60 seconds; no warm-up
            // gives the 180-second default.
            var warmupSeconds = GetTimeoutSeconds(Warmup, DefaultWarmUpTimeoutSeconds, MinimumWarmUpTimeoutSeconds);
            var cooldownSeconds = GetTimeoutSeconds(Cooldown, DefaultCoolDownTimeoutSeconds,
                MinimumCoolDownTimeoutSeconds);
            // Example: PauseTimeoutSeconds 30 is raised to 60; null gives 600.
            var pauseSeconds = PauseTimeoutSeconds == null
                ? DefaultPauseTimeoutSeconds
                : Math.Max((int) PauseTimeoutSeconds, MinimumPauseTimeoutSeconds);
            // Falls back to a fixed maximum when the console reports none or a non-positive one.
            // The weight is then clamped into [1, maxweight] kg, and the goal value is truncated
            // to whole units by the int cast (1800.9 becomes 1800).
            var maxweight = (Console != null) && (Console.ConsoleInfo?.MaxWeight > 0)? Console.ConsoleInfo.MaxWeight : 136.078;
            Console?.SetPreWorkoutInfo(IsMetric,
                MathUtils.Clamp(this.UserWeightKgs, 1, maxweight), 
                (int) Workout.TargetValue,
                TargetToGoalType[Workout.Target],
                warmupSeconds,
                cooldownSeconds,
                pauseSeconds);

            StartCompetition();
            if (Warmup != null)
            {
                // Runs only when a warm-up exists: if the console's stored timeouts differ from
                // the computed ones, they are also written into the equipment bit field values.
                // The write is skipped when BitFieldValues is not of the BitFieldValues type.
                if (Console?.ConsoleInfo.WarmUpTimeoutSeconds != warmupSeconds ||
                    Console.ConsoleInfo.CoolDownTimeoutSeconds != cooldownSeconds ||
                    Console.ConsoleInfo.PauseTimeoutSeconds != pauseSeconds)
                {
                    var bitFieldValues = Console?.EquipmentConsole.BitFieldValues as BitFieldValues;
                    if (bitFieldValues != null)
                    {
                        bitFieldValues.WarmupTimeout = warmupSeconds;
                        bitFieldValues.CoolDownTimeout = cooldownSeconds;
                        bitFieldValues.PauseTimeout = pauseSeconds;
                    }
                }
                StartWarmup();
            }
            else
            {
                StartWorkout();
            }
        }

        /// <summary>
        /// Skipped for manual workouts and when the run context disables competition.
        /// </summary>
        private void StartCompetition()
        {
            if (!Workout.IsManual() && RunContext?.DisableCompetition != true)
            {
                CompetitionService?.StartCompetitionAsync(Console, Workout.Id);
            }
        }

        /// <summary>
        /// Uses the phase workout's TargetValue truncated to whole seconds and raised to the
        /// minimum; a missing workout gives the default.
        /// </summary>
        private int GetTimeoutSeconds(Workout workout, int defaultTimeoutSeconds, int minimumTimeoutSeconds)
        {
            int? timeoutSeconds = (int?) workout?.TargetValue;
            if (timeoutSeconds == null)
            {
                return defaultTimeoutSeconds;
            }
            return Math.Max((int) timeoutSeconds, minimumTimeoutSeconds);
        }

        public void Pause()
        {
            Log.Trace("Workout", "pausing the workout");
            Console?.PauseWorkout();
        }


        public void Resume()
        {
            Log.Trace("Workout", "resuming the workout");
            Console?.ResumeWorkout();
        }

        /// <summary>
        /// Unlike Dispose, this leaves the decorators in place and their enabled state unchanged.
        /// It only unhooks their change handlers, tells the console to stop and ends the
        /// competition.
        /// </summary>
        public void Stop()
        {
            Log.Trace("Workout", "stopping the workout");
            CleanUp();
            Decorators?.OfType<UserOverrideDecorator>().Where(x => x != null).ForEach(x =>
            {
                x.PropertyChanged -= HandleOverrideDecoratorChanged;
            });
            Console?.StopWorkout();
            EndCompetition();
        }

        /// <summary>
        /// Follows the common phase pattern: clean up, check the state, and send StartWarmUp with
        /// the warm-up's time-zero values unless the console is already in WarmUp.
        /// </summary>
        private void StartWarmup()
        {
            Log.Trace("Workout", "starting a warmup");
            CleanUp();
            CheckAcceptableState(acceptableStartWarmUpStates);
            if (Console?.LatestBasicInfo?.CurrentState != ConsoleState.WarmUp)
            {
                double desiredKph, desiredGrade, desiredResistance;
                int desiredGear;
                GetFirstValues(Warmup, IsMetric, out desiredKph, out desiredGrade, out desiredResistance, out desiredGear);
                Console?.StartWarmUp(desiredKph, desiredGrade, desiredResistance, desiredGear);
            }

            // If the console already reports WarmUp, set-up runs at once; otherwise it waits for
            // the first WarmUp change and then disposes that subscription.
            if (Console?.LatestBasicInfo.CurrentState == ConsoleState.WarmUp)
            {
                PostStartWarmupStateChangeCallback();
            }
            else
            {
                warmupStartedSub = Console?.WhenStateChanged.Where(
                    x => x.Current == ConsoleState.WarmUp)
                    .Subscribe(x =>
                    {
                        PostStartWarmupStateChangeCallback();
                        warmupStartedSub?.Dispose();
                    });
            }
        }

        /// <summary>
        /// Ends the warm-up early by starting the workout; StartWorkout first disposes the warm-up
        /// adapter and its Running subscription.
        /// </summary>
        public void FinishWarmup()
        {
            Log.Trace("Workout", "manually finishing the warmup");
            CheckAcceptableState(acceptableFinishWarmupStates);
            StartWorkout();
        }


        private void StartWorkout()
        {
            Log.Trace("Workout", "starting the workout");
            CleanUp();
            CheckAcceptableState(acceptableStartWorkoutStates);
            // When the console is not already Running, each control the workout drives uses its
            // time-zero value, and the rest keep the console's current reading (fallbacks: speed
            // 0, grade 0, resistance 1, gear 1). Example: a workout whose only speed control
            // starts at 2.5 m/s sends 9 kph, while grade, resistance and gear stay as the console
            // reports them.
            if (Console?.LatestBasicInfo?.CurrentState != ConsoleState.Running)
            {
                double desiredIncline, desiredResistance;
                int desiredGear;
                double desiredKph;
                GetFirstValues(Workout, IsMetric, out desiredKph, out desiredIncline, out desiredResistance, out desiredGear);
                var speed = Console?.LatestBasicInfo?.Kph ?? 0;
                var kph = Workout?.HasControlsFor(Workout.Control.ControlType.Mps) == true ? desiredKph : speed;
                var grade = Workout?.HasControlsFor(Workout.Control.ControlType.Incline) != true ? Console?.LatestBasicInfo?.Grade ?? 0 : desiredIncline;
                var resitance = Workout?.HasControlsFor(Workout.Control.ControlType.Resistance) != true ? Console?.LatestBasicInfo?.Resistance ?? 1 : desiredResistance;
                var gear = Workout?.HasControlsFor(Workout.Control.ControlType.Gear) != true ? Console?.LatestBasicInfo?.Gear?.CurrentGear ?? 1 : desiredGear;
                Console?.StartWorkout(
                   kph, grade, resitance, gear
                    );
                // Overrides start off for a freshly started workout; the recovery path does not
                // come through here, because the console is already Running.
                DisableUserOverrides(false);
            }

            if (Console?.LatestBasicInfo?.CurrentState == ConsoleState.Running)
            {
                PostStartWorkoutStateChangedCallback();
            }
            else
            {
                workoutStartedSub = Console?.WhenStateChanged.Where
                    (x => x.Current == ConsoleState.Running).Subscribe(x =>
                    {
                        PostStartWorkoutStateChangedCallback();
                        workoutStartedSub?.Dispose();
                    });
            }


            StartCompetition();
            // On every TimeSeconds tick while IsRunning, a competition moment is recorded with the
            // current decorators.
            Console?
                .WhenMetricChanged?.Where(x => x.Metric == MetricChange.MetricType.TimeSeconds)
                .Subscribe(x =>
                {
                    if (IsRunning)
                    {
                        CompetitionService?.AddMomentWithInfo(Decorators);
                    }
                });
        }

        /// <summary>
        /// Starts the cool-down on whichever comes first: the console entering CoolDown, or the
        /// adapter's target metric reaching the workout target while the console is in a
        /// cool-down-ready state. Video workouts also require the metric to reach the console's
        /// GoalTime, and Take(1) makes it fire once. ControlAdapter must already be set. Example: a
        /// 1800-second target fires when the metric reaches 1800 while Running.
        /// </summary>
        private void SetupStateSubscriber(bool isVideoWorkout)
        {
            IObservable<double> observable =
                Console?.WhenStateChanged?
                    .Where(x => x.Current == ConsoleState.CoolDown)
                    .Select(_ => double.NaN);
            IObservable<double> hardStop =
                isVideoWorkout
                ? ControlAdapter.WhenTargetMetricChanged.Where(
                    x => x >= Console.LatestBasicInfo.GoalTime && x >= Workout.TargetValue &&
                         acceptableStartCoolDownStates.Any(s => s == Console?.LatestBasicInfo?.CurrentState))
                : ControlAdapter.WhenTargetMetricChanged.Where(
                    x => x >= Workout.TargetValue && acceptableStartCoolDownStates.Any(s => s == Console?.LatestBasicInfo?.CurrentState));
            // With no state stream there is no subscriber at all, so reaching the target cannot
            // trigger the cool-down either.
            stateSubscriber =
                (observable != null) ? observable.Merge(hardStop).Take(1).Subscribe(_ => StartCooldown()) : null;
        }

        /// <summary>
        /// Without a cool-down this stops the console outright; otherwise the competition ends
        /// before the cool-down starts.
        /// </summary>
        public void FinishWorkout()
        {
            Log.Trace("Workout", "manually finishing the workout");
            CheckAcceptableState(acceptableFinishWorkoutStates);
            if (Cooldown == null)
            {
                Stop();
            }
            else
            {
                EndCompetition();
                StartCooldown();
            }
        }

        /// <summary>
        /// Nulls the service, so later calls from Stop, Dispose or FinishWorkout do not end the
        /// competition again.
        /// </summary>
        private void EndCompetition()
        {
            CompetitionService?.EndCompetition();
            CompetitionService = null;
        }

        /// <summary>
        /// Runs CleanUp even when no cool-down exists, so an automatic transition without one still
        /// drops the workout adapter and subscriptions.
        /// </summary>
        private void StartCooldown()
        {
            Log.Trace("Workout", "starting the cooldown");
            CleanUp();
            if (Cooldown == null)
            {
                return;
            }
            CheckAcceptableState(acceptableStartCoolDownStates);
            // Caps the carried-over speed at MIN_MPS, or uses MIN_MPS when the console reports no
            // positive speed. Example: 12 kph is 3.33 m/s, so 0.89408 is used; 2 kph is 0.556 m/s
            // and is kept.
            var desiredMps = (Console?.LatestBasicInfo?.Kph > 0)?
                Math.Min(
                UnitUtil.EnsureMps(SpeedUnit.Kph, Console.LatestBasicInfo.Kph), WorkoutRunner.MIN_MPS)
                : WorkoutRunner.MIN_MPS;

            // Overwrites every speed control of the cool-down workout in place, so all of its
            // speed steps carry that value.
            Cooldown?.Controls?.Where(x => x.Type == Workout.Control.ControlType.Mps)
                .ForEach(x => { x.Value = desiredMps; });

            if (Console?.LatestBasicInfo?.CurrentState != ConsoleState.CoolDown)
            {
                double desiredGrade, desiredResistance;
                int desiredGear;
                // desiredMps is reused as the speed output here, so the value sent is the
                // time-zero speed control converted to kph, or the default kph when there is none.
                GetFirstValues(Cooldown, IsMetric, out desiredMps, out desiredGrade, out desiredResistance, out desiredGear);
                Console?.StartCoolDown(desiredMps, desiredGrade,
                    desiredResistance, desiredGear);
            }

            if (Console?.LatestBasicInfo.CurrentState == ConsoleState.CoolDown)
            {
                PostStartCooldownStateChangeCallback();
            }
            else
            {
                cooldownStartedSub = Console?.WhenStateChanged.Where(
                    x => x.Current == ConsoleState.CoolDown)
                    .Subscribe(x =>
                    {
                        PostStartCooldownStateChangeCallback();
                        cooldownStartedSub?.Dispose();
                    });
            }
            // Applied on every cool-down start, whether or not the console was already cooling
            // down.
            Console?.EquipmentConsole?.SetRequireStartRequested(true);
        }

        /// <summary>
        /// Only releases the adapter and subscriptions; the console's own Idle or Results state
        /// ends the session.
        /// </summary>
        private void CooldownFinished()
        {
            Log.Trace("Workout", "cool down completed");
            CleanUp();
        }

        /// <summary>
        /// Throws a plain Exception that lists the allowed states. Phase starts call it after
        /// CleanUp but before any console command, so a rejected transition sends nothing but has
        /// already dropped the previous phase's subscriptions.
        /// </summary>
        private void CheckAcceptableState(List<ConsoleState> acceptableStates)
        {
            if (!acceptableStates.Contains(Console.LatestBasicInfo.CurrentState))
            {
                throw new Exception($"console not in an acceptable state.  Expected one of: {acceptableStates.ToDelimitedString(", ")}.  The console is in state: {Console.LatestBasicInfo.CurrentState}");
            }
        }

        /// <summary>
        /// For each control type, takes the last control at time zero (within AlmostEqual
        /// tolerance), marks it HasBeenSent on the shared workout object and returns its value,
        /// converting speed from m/s to kph. Missing controls give Workout defaults, and speed
        /// defaults to 2 kph when metric or 1 mph in kph otherwise. Example: Mps controls at time
        /// zero of 2.0 then 2.5 give 9 kph.
        /// </summary>
        public static void GetFirstValues(Workout workout, bool isMetric, out double firstKph, out double firstIncline, out double firstResistance, out int firstGear)
        {
            var defaultKph = isMetric ? 2 : UnitUtil.EnsureKph(SpeedUnit.Mph, 1.0);
            var firstSpeedControl = workout?.Controls?.LastOrDefault(x => x.Type == Workout.Control.ControlType.Mps && x.At.AlmostEqual(0));
            var firstInclineControl = workout?.Controls?.LastOrDefault(x => x.Type == Workout.Control.ControlType.Incline && x.At.AlmostEqual(0));
            var firstResistanceControl = workout?.Controls?.LastOrDefault(x => x.Type == Workout.Control.ControlType.Resistance && x.At.AlmostEqual(0));
            var firstGearControl = workout?.Controls?.LastOrDefault(x => x.Type == Workout.Control.ControlType.Gear && x.At.AlmostEqual(0));
            if (null != firstSpeedControl)
            {
                firstSpeedControl.HasBeenSent = true;
            }
            if (null != firstInclineControl)
            {
                firstInclineControl.HasBeenSent = true;
            }
            if (null != firstResistanceControl)
            {
                firstResistanceControl.HasBeenSent = true;
            }
            if (null != firstGearControl)
            {
                firstGearControl.HasBeenSent = true;
            }
            firstKph = firstSpeedControl == null ? defaultKph : UnitUtil.EnsureKph(SpeedUnit.Mps, firstSpeedControl.Value);
            firstIncline = firstInclineControl?.Value ?? Workout.DefaultIncline;
            firstResistance = firstResistanceControl?.Value ?? Workout.DefaultResistance;
            // The cast truncates toward zero, so a gear value of 3.7 gives 3.
            firstGear = (int)(firstGearControl?.Value ?? Workout.DefaultGear);
        }

        private void HandleOverrideDecoratorChanged(object sender, PropertyChangedEventArgs e)
        {
            _whenOverrideDecoratorChanged.OnNext(null);
        }
        /// <summary>
        /// Counts only successful, user-initiated commands during a running workout. The first
        /// changed bit field with a matching decorator enables its override and the loop stops
        /// there, so other changed fields in the same result are not checked.
        /// </summary>
        private void HandleMetricChangeCommFinished(CommandCommItemResult commItemResult)
        {
            if (IsRunning && commItemResult?.Successful == true && commItemResult?.UserInitiated == true
                && (commItemResult?.BitsChanged?.CountSafe() ?? 0) > 0)
            {
                foreach (var bf in commItemResult.BitsChanged)
                {
                    if (HasUserOverrideDecoratorOfType(bf))
                    {
                        Log.Trace("Workout", $"MetricChangeCommFinished, {bf} bit field changed, enabling user override");
                        EnableUserOverride(bf);
                        break; 
                    }
                }
            }
        }

        /// <summary>
        /// Changes made on the console itself enable the matching override the same way, without
        /// the user-initiated check.
        /// </summary>
        private void HandleControlValueChangedOnConsole(BitField bitField)
        {
            if (IsRunning && HasUserOverrideDecoratorOfType(bitField))
            {
                Log.Trace("Workout", $"ControlValueChangedOnConsole, {bitField} bit field changed, enabling user override");
                EnableUserOverride(bitField);
            }
        }
        #endregion

        /// <summary>
        /// Builds the warm-up adapter and subscribes to Running, so the console reaching Running on
        /// its own starts the workout. FinishWarmup's StartWorkout disposes this subscription in
        /// CleanUp before sending its command, so it does not fire a second time.
        /// </summary>
        private void PostStartWarmupStateChangeCallback()
        {
            HasStartedWarmup = true;
            ControlAdapter = new ControlAdapter(Warmup.Target, Warmup.Controls, Console, Decorators, WhenIsLoadingChanged);
            stateSubscriber = Console?.WhenStateChanged?
                .Where(x => x.Current == ConsoleState.Running)
                .Subscribe(x => StartWorkout());
        }

        /// <summary>
        /// Chooses VideoWorkoutControlAdapter only for video workouts when an IVideoService is
        /// registered with MvvmCross, and otherwise the standard adapter with the workout target.
        /// The adapter must exist before SetupStateSubscriber, which subscribes to it, and each
        /// handler is removed before it is added so repeated starts do not stack handlers.
        /// </summary>
        private void PostStartWorkoutStateChangedCallback()
        {
            HasStartedWorkout = true;
            if (Workout.IsVideoWorkout() && Mvx.CanResolve<IVideoService>())
            {
                ControlAdapter = new VideoWorkoutControlAdapter(Workout.Controls,
                    Console,
                    Decorators,
                    WhenIsLoadingChanged);
            }
            else
            {
                ControlAdapter = new ControlAdapter(Workout.Target, Workout.Controls, Console, Decorators, WhenIsLoadingChanged);
            }
            SetupStateSubscriber(Workout.IsVideoWorkout());

            Decorators?.OfType<UserOverrideDecorator>().Where(x => x != null).ForEach(x =>
            {
                x.PropertyChanged -= HandleOverrideDecoratorChanged; // remove old handler incase there is one
                x.PropertyChanged += HandleOverrideDecoratorChanged;
            });
            commandCommItemResultSub?.Dispose();
            commandCommItemResultSub = Console?.EquipmentConsole?.WhenCommItemFinishes?.SubscribeWithErrorLogging(HandleMetricChangeCommFinished);

            controlValueChangedOnConsoleSub?.Dispose();
            controlValueChangedOnConsoleSub =
                Console?.EquipmentConsole?.WhenControlValueChangedOnConsole?.SubscribeWithErrorLogging(
                    HandleControlValueChangedOnConsole);
        }


        /// <summary>
        /// The cool-down adapter gets no loading stream, and the Idle or Results subscription ends
        /// the cool-down. Overrides are switched off without resetting values and their change
        /// handlers are detached, so decorator changes no longer reach
        /// WhenOverrideDecoratorChanged.
        /// </summary>
        private void PostStartCooldownStateChangeCallback()
        {
            HasStartedCooldown = true;
            ControlAdapter = new ControlAdapter(Cooldown.Target, Cooldown.Controls, Console, Decorators, null);
            stateSubscriber = Console.WhenStateChanged
                .Where(x => x.Current == ConsoleState.Idle || x.Current == ConsoleState.Results)
                .Subscribe(_ => CooldownFinished());
            DisableUserOverrides(false);
            Decorators?.OfType<UserOverrideDecorator>().Where(x => x != null).ForEach(x =>
            {
                x.PropertyChanged -= HandleOverrideDecoratorChanged;
            });
            cooldownStartedSub?.Dispose();
        }
    }
}
