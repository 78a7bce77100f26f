/*
 * Runs a workout on a connected fitness console in up to three phases: an optional warm-up, the
 * main workout, and an optional cool-down. Subclasses supply the phase-specific hooks. Init fills
 * the per-transition lists of allowed console states, attaches user-override and
 * calorie-multiplier decorators, and resumes a workout the console is already in. Each phase
 * starts through its own semaphore and a guard, then either builds a control adapter at once or
 * waits for the console to report that phase. The current adapter and every phase subscription are
 * shared fields that CleanUp disposes before each phase change, at Stop and at Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using MoreLinq;
using Shire.Core.Extensions;
using fenreVio.Api.DataObjects;
using MvvmCross.Core;
using MvvmCross.Platform;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Console.BitFields;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.FitPro.Equipment;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.Communication;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util.Extensions;
using Shire.Core.Services.Playback.Decorators;
using fenreVio.Collections;
using fenreVio.Mathematics;
using Shire.Core.Services.Playback.ChangeLevel;
using Shire.Core.Util.Units;
using fenreVio.Logger;
using static fenreVio.Api.DataObjects.Workout;
using static fenreVio.Api.DataObjects.Workout.Control;
using Shire.Core.Util;
using System.ComponentModel;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.Bits;
using Pelrenia.FitPro1.Communication;
using Pelrenia.FitPro1.DataObjects;
using UnitConversion;
using Pelrenia.Core;
using fenreVio.CrashReporter;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.Services.Playback
{
	/// <summary>
	/// The constructor leaves the acceptable-state lists empty, so Init must run before Start.
	/// Until it does, every IsConsoleStateAcceptable check fails and CheckRecover never sees a
	/// recoverable state.
	/// </summary>
	public abstract class BaseWorkoutRunner : IWorkoutRunner, IDisposable
	{
		public class WorkoutRunnerNotImplementedException : NotImplementedException 
		{
			public WorkoutRunnerNotImplementedException(string message) : base(message) { }
		}

		public class WorkoutRunnerException : Exception 
		{ public WorkoutRunnerException(string message) : base(message) { }
		}

		public class WorkoutStateException : Exception
		{
			public WorkoutStateException(string message) : base(message)
			{

			}
		}

		/// <summary>
		/// Seconds each StartXSafely waits for its phase semaphore. On timeout that phase is not
		/// started, and the method returns whether it had already started.
		/// </summary>
		protected const int SemaphoreTimeout = 5;
		/// <summary>
		/// Lets the metric-based override methods find the control a metric drives. Kph maps to
		/// Mps. A metric outside these four makes those methods return without doing anything.
		/// </summary>
		readonly IDictionary<MetricType, ControlType> MetricControlTypeTable = new Dictionary<MetricType, ControlType>
		{
			{MetricType.Grade, ControlType.Incline},
			{MetricType.Kph, ControlType.Mps},
			{MetricType.Resistance, ControlType.Resistance},
		    {MetricType.Gear, ControlType.Gear},
		};

		public const int DefaultPauseTimeMinutes = 10;

		/// <summary>
		/// Used by Start to translate the workout target into the goal sent to the console.
		/// </summary>
		protected readonly Dictionary<TargetType, WorkoutGoal> TargetToGoalType = new Dictionary<TargetType, WorkoutGoal>
		{
			{TargetType.Meters, WorkoutGoal.Meters},
			{TargetType.Seconds, WorkoutGoal.Seconds},
			{TargetType.Calories, WorkoutGoal.Calories}
		};

		protected readonly IDictionary<TargetType, double> FollowWorkoutMarginTable =
			new Dictionary<TargetType, double>
			{
				{TargetType.Calories, 1.0},
				{TargetType.Meters, 1.0},
				{TargetType.Seconds, 2.1}
			};

		/// <summary>
		/// Allowed console states for each transition, filled by ConfigureAcceptableStates and
		/// checked by IsConsoleStateAcceptable before a phase starts or finishes.
		/// </summary>
		protected readonly List<ConsoleState> startWarmUpAcceptableStates = new List<ConsoleState>();
		protected readonly List<ConsoleState> startWorkoutAcceptableStates = new List<ConsoleState>();
		protected readonly List<ConsoleState> startCoolDownAcceptableStates = new List<ConsoleState>();
		protected readonly List<ConsoleState> recoveryAcceptableStates = new List<ConsoleState>();
		protected readonly List<ConsoleState> finishWarmUpAcceptableStates = new List<ConsoleState>();
		protected readonly List<ConsoleState> finishWorkoutAcceptableStates = new List<ConsoleState>();

		/// <summary>
		/// In seconds: 180 for the warm-up and cool-down defaults, 600 for pause
		/// (DefaultPauseTimeMinutes of 10), and 60 for each minimum.
		/// </summary>
		protected readonly int DefaultWarmUpTimeoutSeconds = (int)TimeSpan.FromMinutes(3).TotalSeconds;
		protected readonly int DefaultCoolDownTimeoutSeconds = (int)TimeSpan.FromMinutes(3).TotalSeconds;
		protected readonly int DefaultPauseTimeoutSeconds = (int)TimeSpan.FromMinutes(DefaultPauseTimeMinutes).TotalSeconds;
		protected readonly int MinimumWarmUpTimeoutSeconds = (int)TimeSpan.FromMinutes(1).TotalSeconds;
		protected readonly int MinimumCoolDownTimeoutSeconds = (int)TimeSpan.FromMinutes(1).TotalSeconds;
		protected readonly int MinimumPauseTimeoutSeconds = (int)TimeSpan.FromMinutes(1).TotalSeconds;

		/// <summary>
		/// Holds the current phase's watch for the next step: Running after warm-up, or
		/// Idle/Results after cool-down. The *StartedSub fields wait for the console to enter a
		/// phase and dispose themselves on the first match.
		/// </summary>
		protected IDisposable stateSubscriber;
		protected IDisposable warmupStartedSub;
		protected IDisposable workoutStartedSub;
		protected IDisposable coolDownStartedSub;
		protected IDisposable restoredPauseEndedSub;
		protected IDisposable competitionsMomentSub;

		/// <summary>
		/// Set by CheckRecover when Init finds a workout in progress. It makes Start return true
		/// without sending pre-workout info.
		/// </summary>
		protected bool recovered;

		/// <summary>
		/// Each has a count of 1, so two concurrent attempts to start the same phase run one after
		/// the other. For example, a recovery on the thread pool can race a state-change
		/// subscription.
		/// </summary>
		protected System.Threading.SemaphoreSlim warmUpSemaphore;
		protected System.Threading.SemaphoreSlim workoutSemaphore;
		protected System.Threading.SemaphoreSlim coolDownSemaphore;

		/// <summary>
		/// Replays the latest scaling adapter to late subscribers. Only non-null scaling adapters
		/// are pushed, so clearing the adapter emits nothing.
		/// </summary>
		readonly ReplaySubject<IScalingControlAdapter> _whenScalingControlAdapterChanged = new ReplaySubject<IScalingControlAdapter>(1);
		public IObservable<IScalingControlAdapter> WhenScalingControlAdapterChanged { get { return _whenScalingControlAdapterChanged; } }

		protected abstract void StartWarmUp();

		protected abstract void StartWorkout();

		protected abstract void SetupAdapterForWorkout();

		protected abstract void StartCoolDown();

		IControlAdapter _controlAdapter;
		public IControlAdapter ControlAdapter
		{
			get { return _controlAdapter; }
			// Only a scaling adapter is handed to the HR service and the change-level feature and
			// published. A plain adapter or null is stored, but those two keep whatever adapter
			// they had.
			protected set
			{
				_controlAdapter = value;
				var workoutControlAdapter = value as IScalingControlAdapter;
				if (workoutControlAdapter != null)
				{
					if (HRTrainingService != null)
					{
						HRTrainingService.ControlAdapter = workoutControlAdapter;
					}
					if(WorkoutChangeLevel != null)
					{
						WorkoutChangeLevel.ControlAdapter = workoutControlAdapter;
					}
					_whenScalingControlAdapterChanged.OnNext(workoutControlAdapter);
				}
			}
		}

		IWorkoutChangeLevel _workoutChangeLevel;
		public IWorkoutChangeLevel WorkoutChangeLevel
		{
			get { return _workoutChangeLevel; }
			// Registers this runner as the feature's RunningOverrides and gives it the current
			// adapter, or null if that adapter is not a scaling one.
			set
			{
				_workoutChangeLevel = value;
				if(_workoutChangeLevel != null)
				{
					_workoutChangeLevel.RunningOverrides = this;
					_workoutChangeLevel.ControlAdapter = ControlAdapter as IScalingControlAdapter;
				}
			}
		}

		IHRTrainingService _hrTrainingService;
		public IHRTrainingService HRTrainingService
		{
			get { return _hrTrainingService; }
			// The constructor writes the backing field directly, so no adapter is handed over
			// then. The HR service gets one later through the ControlAdapter setter.
			private set
			{
				_hrTrainingService = value;
				if(_hrTrainingService != null)
				{
					_hrTrainingService.ControlAdapter = ControlAdapter as IScalingControlAdapter;
				}
			}
		}
		
		public FenreVioProConsole Console { get; }
		public ICompetitionService CompetitionService { get; set; }

		public WorkoutRunnerContext RunContext { get; private set; }
		public fenreVio.Api.DataObjects.Workout WarmUp { get; }
		public fenreVio.Api.DataObjects.Workout Workout { get; }
		public fenreVio.Api.DataObjects.Workout CoolDown { get; }
		public bool IsMetric { get; }
		/// <summary>
		/// True only between the workout start and the cool-down start while the console reports
		/// Running. A pause makes it false, which stops moment recording and console-driven
		/// override enabling.
		/// </summary>
		public bool IsRunning => HasStartedWorkout && !HasStartedCoolDown && Console?.LatestBasicInfo?.CurrentState == ConsoleState.Running;
		public double UserWeightKgs { get; }
		public TimeSpan AutoChangeThreshold { get; } = TimeSpan.FromMilliseconds(1000);
		public string WolfGeneratedId { get; }

		public List<IControlDecorator> Decorators { get; }

		/// <summary>
		/// Reads the console's latest elapsed time, or 0 when there is no console or no info yet.
		/// The setter ignores its value, so only overrides can store one.
		/// </summary>
		public virtual double WorkoutElapsedSeconds
		{
			get { return Console?.LatestBasicInfo?.TimeSeconds ?? 0; }
			set {}
		}

		public virtual double WorkoutRunningSeconds
		{
			get { return Console?.LatestBasicInfo?.RunningTime ?? 0; }
			set {}
		}

		protected readonly Subject<object> _whenOverrideDecoratorChanged = new Subject<object>();
		public IObservable<object> WhenOverrideDecoratorChanged { get { return _whenOverrideDecoratorChanged; } }

		public IObservable<bool> WhenIsLoadingChanged { get; set; }

		/// <summary>
		/// False when Decorators is null or when no UserOverrideDecorator is enabled.
		/// </summary>
		public bool HasUserOverrideEnabled
		{
			get
			{
				return (Decorators?.Any(x => x is UserOverrideDecorator && x.Enabled == true)).GetValueOrDefault(false);
			}
		}

		public bool HasStartedWarmUp { get; protected set; }

		public bool HasStartedWorkout { get; protected set; }

		public bool HasStartedCoolDown { get; protected set; }

		/// <summary>
		/// Read once by Start. Null sends the 600 second default. A value is raised to at least 60,
		/// so 30 sends 60 and 900 sends 900.
		/// </summary>
		public int? PauseTimeoutSeconds { get; set; }

		public bool VideoLoading { get; set; }

		// The names the older runner (WorkoutRunner) gives the same things.
		public fenreVio.Api.DataObjects.Workout Warmup => WarmUp;
		public fenreVio.Api.DataObjects.Workout Cooldown => CoolDown;
		public bool HasStartedWarmup => HasStartedWarmUp;
		public bool HasStartedCooldown => HasStartedCoolDown;

		/// <summary>
		/// The Task from FinishWarmUp is discarded here, so interface callers cannot await the
		/// workout start it triggers.
		/// </summary>
		void IWorkoutRunner.FinishWarmup() => FinishWarmUp();

		/// <summary>
		/// Stop is synchronous, so the returned task is already complete.
		/// </summary>
		public Task StopAsync()
		{
			Stop();
			return Task.CompletedTask;
		}

		bool disposedValue = false;

		/// <summary>
		/// A missing wolfGeneratedId is replaced by a new GUID string. The HR service comes from
		/// the Mvx container when one is registered and stays null otherwise.
		/// </summary>
		protected BaseWorkoutRunner(FenreVioProConsole console, bool isMetric, double userWeightKgs, 
			fenreVio.Api.DataObjects.Workout workout, WorkoutRunnerContext workoutContext, ICompetitionService competitionService,
			fenreVio.Api.DataObjects.Workout warmUp = null, fenreVio.Api.DataObjects.Workout coolDown = null, IObservable<bool> whenIsLoading = null,
			string wolfGeneratedId = null)
		{
			Decorators = new List<IControlDecorator>();

			Console = console;
			WarmUp = warmUp;
			Workout = workout;
			CoolDown = coolDown;

			RunContext = workoutContext;
			IsMetric = isMetric;
			UserWeightKgs = userWeightKgs;
			CompetitionService = competitionService;

			WhenIsLoadingChanged = whenIsLoading;

			WolfGeneratedId = wolfGeneratedId ?? Guid.NewGuid().ToString();

			if (Mvx.TryResolve<IHRTrainingService>(out IHRTrainingService hRServiceApi))
			{
				_hrTrainingService = hRServiceApi;
			}

			warmUpSemaphore = new SemaphoreSlim(1);
			workoutSemaphore = new SemaphoreSlim(1);
			coolDownSemaphore = new SemaphoreSlim(1);
		}

		/// <summary>
		/// The order matters. CheckRecover tests recoveryAcceptableStates, so the lists must be
		/// filled first. Decorators must also exist before recovery builds an adapter that is given
		/// them.
		/// </summary>
		public void Init()
		{
			ConfigureAcceptableStates();
			AddApplicableDecorators(Workout, Console);
			CheckAddCalorieMultiplierToConsole(Workout);
			CheckRecover();
		}

		/// <summary>
		/// The list is cleared first, so a repeat call replaces the states instead of adding
		/// duplicates.
		/// </summary>
		protected void ConfigureAcceptableStatesList(List<ConsoleState> stateList, params ConsoleState[] states)
		{
			stateList.Clear();
			foreach(var state in states)
			{
				stateList.Add(state);
			}
		}

		/// <summary>
		/// Only the warm-up and workout lists contain Idle, so Start from Idle can pass those
		/// checks. A cool-down needs the console to be running, cooling down or paused.
		/// </summary>
		protected virtual void ConfigureAcceptableStates()
		{
			ConfigureAcceptableStatesList(startWarmUpAcceptableStates, ConsoleState.Idle, ConsoleState.WarmUp, ConsoleState.Pause);

			ConfigureAcceptableStatesList(startWorkoutAcceptableStates, ConsoleState.Idle, ConsoleState.WarmUp, ConsoleState.Running, ConsoleState.Pause, ConsoleState.PauseOverride);

			ConfigureAcceptableStatesList(startCoolDownAcceptableStates, ConsoleState.Running, ConsoleState.CoolDown, ConsoleState.Pause, ConsoleState.PauseOverride);

			ConfigureAcceptableStatesList(recoveryAcceptableStates, ConsoleState.WarmUp, ConsoleState.Running, ConsoleState.CoolDown, ConsoleState.Pause, ConsoleState.PauseOverride);

			ConfigureAcceptableStatesList(finishWarmUpAcceptableStates, ConsoleState.WarmUp, ConsoleState.Pause);

			ConfigureAcceptableStatesList(finishWorkoutAcceptableStates, ConsoleState.Running, ConsoleState.PauseOverride, ConsoleState.Pause);
		}

		/// <summary>
		/// Aerobic machines get one object registered both as a change-manager substitute and as a
		/// decorator. Other machines get only a decorator. Nothing is added when the metadata or
		/// its multiplier list is missing or empty.
		/// </summary>
		void CheckAddCalorieMultiplierToConsole(fenreVio.Api.DataObjects.Workout workout)
		{
			if(workout?.Metadata?.CalorieMultipliers?.Count > 0)
			{
				if(Console.ConsoleInfo.MachineType.IsAerobicMachine())
				{
					var aerobicMultiplier = new AerobicCalorieMultiplierSubstitute(workout.Metadata.CalorieMultipliers, UserWeightKgs);
					Console.ChangeManager.Substitutes.Add(aerobicMultiplier);
					Console.ChangeManager.Decorators.Add(aerobicMultiplier);
				}
				else
				{
					var calorieMultiplierDecorator = new CalorieMultiplierDecorator(workout.Metadata.CalorieMultipliers);
					Console.ChangeManager.Decorators.Add(calorieMultiplierDecorator);
				}
			}
		}

		/// <summary>
		/// Recover has no Pause case. So when the console is paused, recovery waits for the first
		/// change to another recoverable state, then disposes its own subscription. Other
		/// recoverable states are recovered on the thread pool so Init does not block.
		/// </summary>
		protected void CheckRecover()
		{
			if(recoveryAcceptableStates.Contains(Console.LatestBasicInfo.CurrentState))
			{
				recovered = true;
				if(Console.LatestBasicInfo.CurrentState == ConsoleState.Pause)
				{
					restoredPauseEndedSub = Console.WhenStateChanged.Where(x => x.Current != ConsoleState.Pause && recoveryAcceptableStates.Contains(x.Current)).SubscribeAsyncWithErrorLogging(async x =>
					{
						await Recover().ConfigureAwait(false);
						restoredPauseEndedSub?.Dispose();
						restoredPauseEndedSub = null;
					});
				}
				else
				{
					Task.Run(Recover);
				}
			}
		}

		/// <summary>
		/// Picks the phase to restart from the console's current state. A recovered Running workout
		/// also enables every user override, without a forced notification.
		/// </summary>
		protected virtual async Task Recover()
		{
			if (Console?.LatestBasicInfo == null)
			{
				return;
			}

			Log.Trace(Constants.Workout, "Recovering workout");
			switch (Console.LatestBasicInfo.CurrentState)
			{
				case ConsoleState.WarmUp:
					await StartWarmUpSafely().ConfigureAwait(false);
					break;
				case ConsoleState.Running:
					await StartWorkoutSafely().ConfigureAwait(false);
					EnableUserOverrides(false);
					break;
				case ConsoleState.CoolDown:
					await StartCoolDownSafely().ConfigureAwait(false);
					break;
				default:
					Log.Trace(Constants.Workout, "Don't know how to recover workout in state " + Console.LatestBasicInfo.CurrentState);
					break;
			}
		}

		/// <summary>
		/// Throws unless the console is Idle. With a warm-up, this returns the warm-up result, and
		/// the main workout starts later when SetUpAdapterForWarmUp's subscription sees Running or
		/// when FinishWarmUp is called.
		/// </summary>
		public virtual async Task<bool> Start()
		{
			if(recovered)
			{
				Log.Trace(Constants.Workout, "Workout Recovered, restarting competition service");
				return true;
			}

			Log.Trace(Constants.Workout, "Starting workout");

			if (Console.LatestBasicInfo.CurrentState != ConsoleState.Idle)
			{
				throw new WorkoutRunnerException(
					"Console not in an idle state to start a workout. The console instead is in state: " + Console.LatestBasicInfo.CurrentState);
			}

			Log.Trace(Constants.Workout, "Sending preworkout info to the console");

			// The warm-up or cool-down TargetValue is used as its timeout. For example, a 30
			// second warm-up sends 60, and a missing cool-down sends 180.
			var warmupTimeout = GetTimeoutSeconds(WarmUp, DefaultWarmUpTimeoutSeconds, MinimumWarmUpTimeoutSeconds);
			var cooldownTimeout = GetTimeoutSeconds(CoolDown, DefaultCoolDownTimeoutSeconds, MinimumCoolDownTimeoutSeconds);
			var pauseTimeout = PauseTimeoutSeconds.HasValue ? Math.Max(PauseTimeoutSeconds.Value, MinimumPauseTimeoutSeconds) : DefaultPauseTimeoutSeconds;

			double maxAllowableWeight = Console?.ConsoleInfo?.MaxWeight ?? 136.078; //No console passed in unit tests.  Just default a console to 300 lbs.

			// The weight sent is clamped between 45.36 kg and the console maximum. For example,
			// 200 kg with a 136.078 limit sends 136.078. TargetToGoalType has Meters, Seconds
			// and Calories, so an Unknown target throws here.
			Console?.SetPreWorkoutInfo(IsMetric, MathUtils.Clamp(UserWeightKgs, 45.36, maxAllowableWeight), (int)Workout.TargetValue, TargetToGoalType[Workout.Target],
				warmupTimeout, cooldownTimeout, pauseTimeout);
			
			//All these condition checks are just for unit testing. In reality the console shouldn't be null and the ConsoleInfo from the device should not be null
			//Note that these checks are done in a particular order
			if (WarmUp != null)
			{
				// When the console's stored timeouts differ from those just requested, they are
				// written straight into the equipment bit field values. This happens only on the
				// warm-up path.
				if (Console?.ConsoleInfo.WarmUpTimeoutSeconds != warmupTimeout || Console.ConsoleInfo.CoolDownTimeoutSeconds != cooldownTimeout ||
					Console.ConsoleInfo.PauseTimeoutSeconds != pauseTimeout)
				{
					if (Console?.EquipmentConsole.BitFieldValues is BitFieldValues bitFieldValues)
					{
						bitFieldValues.WarmupTimeout = warmupTimeout;
						bitFieldValues.CoolDownTimeout = cooldownTimeout;
						bitFieldValues.PauseTimeout = pauseTimeout;
					}
				}
				return await StartWarmUpSafely().ConfigureAwait(false);
			}
			return await StartWorkoutSafely().ConfigureAwait(false);
		}

		public void Pause()
		{
			Log.Trace(Constants.Workout, "Pausing the workout");
			Console?.PauseWorkout();
		}

		public void Resume()
		{
			Log.Trace(Constants.Workout, "Resuming the workout");
			Console?.ResumeWorkout();
		}

		/// <summary>
		/// CleanUp runs first so no subscription reacts to the stop. After EndCompetition clears
		/// CompetitionService, later EndCompetition calls do nothing.
		/// </summary>
		public void Stop()
		{
			Log.Trace(Constants.Workout, "stopping the workout");
			CleanUp();
			Decorators?.OfType<UserOverrideDecorator>().Where(x => x != null).ForEach(x => { x.PropertyChanged -= HandleOverrideDecoratorChanged; });
			Console?.StopWorkout();
			EndCompetition(false);
		}

		/// <summary>
		/// Returns true when this call started the warm-up. On a semaphore timeout or a failed
		/// guard, it returns HasStartedWarmUp, so a caller that finds the warm-up already under way
		/// still gets true.
		/// </summary>
		protected async Task<bool> StartWarmUpSafely()
		{
		    // wait until the semaphore is released to get in or timeout
		    var signalled = false;
		    try
		    {
		        signalled = await warmUpSemaphore.WaitAsync(TimeSpan.FromSeconds(SemaphoreTimeout)).ConfigureAwait(false);
		        if (signalled && CheckCanStartWarmUp())
		        {
		            Log.Trace(Constants.Workout, "starting a warmup");
		            StartWarmUp();
		            SetupAdapterOrSubscriptionForWarmUp();
		            return true;
		        }
		    }
		    finally
		    {
		        // The semaphore is released only if it was acquired, so a timed-out wait never
		        // raises its count.
		        if (signalled)
		        {
		            warmUpSemaphore?.Release();
		        }
		    }
		    return HasStartedWarmUp;
		}

		/// <summary>
		/// CleanUp runs before the null and state checks. So even a failed attempt disposes the
		/// current adapter and all subscriptions.
		/// </summary>
		protected virtual bool CheckCanStartWarmUp()
		{
			if(HasStartedWarmUp)
			{
				return false;
			}

			CleanUp();

			if (WarmUp == null)
			{
				return false;
			}

			return IsConsoleStateAcceptable(startWarmUpAcceptableStates);
		}

		/// <summary>
		/// If the console is already in WarmUp, the adapter is built now. Otherwise the first
		/// WarmUp state builds it, and that subscription then disposes itself.
		/// </summary>
		protected virtual void SetupAdapterOrSubscriptionForWarmUp()
		{
			if (Console?.LatestBasicInfo.CurrentState == ConsoleState.WarmUp)
			{
				SetUpAdapterForWarmUp();
			}
			else
			{
				warmupStartedSub = Console?.WhenStateChanged.Where(x => x.Current == ConsoleState.WarmUp).Subscribe(x =>
				{
					SetUpAdapterForWarmUp();
					warmupStartedSub?.Dispose();
				});
			}
		}

		/// <summary>
		/// HasStartedWarmUp is set only here, once the console is really in WarmUp. The adapter
		/// uses the warm-up's controls and target but the main workout's category.
		/// </summary>
		protected virtual void SetUpAdapterForWarmUp()
		{
			HasStartedWarmUp = true;
			ControlAdapter = new ControlAdapter(WarmUp.Target, Workout.Category(), WarmUp.Controls, Console, Decorators, WhenIsLoadingChanged);
			// Moves on to the main workout automatically when the console reports Running.
			stateSubscriber = Console?.WhenStateChanged?.Where(x => x.Current == ConsoleState.Running).SubscribeAsyncWithErrorLogging(async x =>
			{
				await StartWorkoutSafely().ConfigureAwait(false);
			});
		}

		/// <summary>
		/// Does nothing once the workout has started, or unless the console is in WarmUp or Pause.
		/// </summary>
		public virtual async Task FinishWarmUp()
		{
			if (HasStartedWorkout || !IsConsoleStateAcceptable(finishWarmUpAcceptableStates))
			{
				return;
			}
			Log.Trace(Constants.Workout, "manually finishing the warmup");
			await StartWorkoutSafely().ConfigureAwait(false);
		}

		/// <summary>
		/// Same pattern as StartWarmUpSafely, guarded by the workout semaphore and returning
		/// HasStartedWorkout when it does not start.
		/// </summary>
		protected async Task<bool> StartWorkoutSafely()
		{
            // wait until the semaphore is released to get in or timeout
		    var signalled = false;
		    try
		    {
		        signalled = await workoutSemaphore.WaitAsync(TimeSpan.FromSeconds(SemaphoreTimeout)).ConfigureAwait(false);
		        if (signalled && CheckCanStartWorkout())
		        {
		            Log.Trace(Constants.Workout, "starting the workout");
		            StartWorkout();
		            SetupAdapterOrSubscriptionForWorkout();
		            return true;
		        }
		    }
		    finally
		    {
		        if (signalled)
		        {
		            workoutSemaphore?.Release();
		        }
		    }
		    return HasStartedWorkout;
		}

		/// <summary>
		/// The CleanUp here disposes the warm-up adapter and its Running watch before the workout
		/// adapter is built.
		/// </summary>
		protected virtual bool CheckCanStartWorkout()
		{
			if(HasStartedWorkout)
			{
				return false;
			}

			CleanUp();

			return IsConsoleStateAcceptable(startWorkoutAcceptableStates);
		}

		/// <summary>
		/// When Running is reached, the subclass builds the workout adapter first, and only then is
		/// the change-level feature started.
		/// </summary>
		protected virtual void SetupAdapterOrSubscriptionForWorkout()
		{
			if (Console?.LatestBasicInfo?.CurrentState == ConsoleState.Running)
			{
				SetupAdapterForWorkout();
				StartChangingWorkoutLevelingFeature();
			}
			else
			{
				workoutStartedSub = Console?.WhenStateChanged.Where(x => x.Current == ConsoleState.Running).Subscribe(x =>
				{
					SetupAdapterForWorkout();
					StartChangingWorkoutLevelingFeature();
					workoutStartedSub?.Dispose();
				});
			}
		}

		/// <summary>
		/// Meters targets watch the distance moment, and all other targets watch the time moment. A
		/// moment is added only while running and when the value grew. Any other case, including
		/// not running, logs the warning.
		/// </summary>
		protected virtual void SetupCompetitionMomentMetricSub()
		{
			var momentMetric = Workout.Target == TargetType.Meters ? MetricType.DistanceMoment : MetricType.TimeMoment;
			competitionsMomentSub = Console?.WhenMetricChanged.Where(x => x.Metric == momentMetric).Subscribe(x =>
			{
				if (IsRunning && x.Current > x.Old)
				{
					CompetitionService?.AddMomentWithInfo(Decorators);
				}
				else
				{
					Log.Warn(Constants.Workout, $"Moment Current {x.Current} is less than Previous {x.Old}");
				}
			});
		}

		/// <summary>
		/// When this returns early it gives back HasStartedCoolDown, so a repeat call after the
		/// cool-down began still reports true. Before any cool-down, incline goes to 0 and
		/// resistance to 1.
		/// </summary>
		public virtual async Task<bool> FinishWorkout(bool completed)
		{
			if (HasStartedCoolDown || !IsConsoleStateAcceptable(finishWorkoutAcceptableStates))
			{
				return HasStartedCoolDown;
			}

			// Clear out the old control adapter
			ControlAdapter?.Dispose();
			ControlAdapter = null;

			if (!HasStartedCoolDown)
			{
				Console?.SetIncline(0, false);
				Console?.SetResistance(1, false);
			}

			Log.Trace(Constants.Workout, $"manually finishing the workout - completed = {completed}");

			if (CoolDown == null)
			{
				//if no cooldown, stop the competition so the competition doesn't run through the entire ride
				EndCompetition(completed);
				Stop();
				return true;
			}

			// The competition ends before the cool-down, so the cool-down does not count toward
			// it.
			EndCompetition(completed);

			return await StartCoolDownSafely().ConfigureAwait(false);
		}

		/// <summary>
		/// The desired speed is written into the cool-down controls before StartCoolDown, so the
		/// subclass and the adapter see the adjusted Mps values.
		/// </summary>
		protected async Task<bool> StartCoolDownSafely()
		{
            // wait until the semaphore is released to get in or timeout
		    var signalled = false;
		    try
		    {
		        signalled = await coolDownSemaphore.WaitAsync(TimeSpan.FromSeconds(SemaphoreTimeout)).ConfigureAwait(false);
		        if (signalled && CheckCanStartCoolDown())
		        {
		            Log.Trace(Constants.Workout, "Starting the cooldown");
		            SetDesiredMpsForCoolDown();
		            StartCoolDown();
		            SetupAdapterOrSubscriptionForCoolDown();
		            return true;
		        }
		    }
		    finally
		    {
		        if (signalled)
		        {
		            coolDownSemaphore?.Release();
		        }
		    }
		    return HasStartedCoolDown;
		}

		protected virtual bool CheckCanStartCoolDown()
		{
			if(HasStartedCoolDown)
			{
				return false;
			}

			CleanUp();

			if (CoolDown == null)
			{
				return false;
			}

			return IsConsoleStateAcceptable(startCoolDownAcceptableStates);
		}

		/// <summary>
		/// The current speed, converted from kph, is capped at 0.89408. A faster belt is lowered to
		/// that cap, and a zero or unknown speed uses the cap itself. Every Mps control of the
		/// cool-down workout is overwritten in place with this one value.
		/// </summary>
		protected virtual void SetDesiredMpsForCoolDown()
		{
			var desiredMps = Console?.LatestBasicInfo?.Kph > 0 ? 
				Math.Min(
					UnitUtil.EnsureMps(
						SpeedUnit.Kph,
						Console.LatestBasicInfo.Kph, -1
					), 0.89408
				) : 
				0.89408;

			CoolDown?.Controls?.Where(x => x.Type == Control.ControlType.Mps).ForEach(x => { x.Value = desiredMps; });
		}

		/// <summary>
		/// Same immediate-or-wait pattern as the warm-up, keyed on the CoolDown state.
		/// </summary>
		protected virtual void SetupAdapterOrSubscriptionForCoolDown()
		{
			if (Console?.LatestBasicInfo.CurrentState == ConsoleState.CoolDown)
			{
				SetUpAdapterForCoolDown();
			}
			else
			{
				coolDownStartedSub = Console?.WhenStateChanged.Where(x => x.Current == ConsoleState.CoolDown).Subscribe(x =>
				{
					SetUpAdapterForCoolDown();
					coolDownStartedSub?.Dispose();
				});
			}
		}

		/// <summary>
		/// The cool-down adapter gets no loading observable. The console reaching Idle or Results
		/// ends the cool-down.
		/// </summary>
		protected virtual void SetUpAdapterForCoolDown()
		{
			HasStartedCoolDown = true;
			ControlAdapter = new ControlAdapter(CoolDown.Target, Workout.Category(), CoolDown.Controls, Console, Decorators, null);
			stateSubscriber = Console.WhenStateChanged.Where(x => x.Current == ConsoleState.Idle || x.Current == ConsoleState.Results).Subscribe(x => { CoolDownFinished(); });
		}

		/// <summary>
		/// Only releases the adapter and subscriptions. It neither stops the console nor clears any
		/// HasStarted flag.
		/// </summary>
		protected void CoolDownFinished()
		{
			Log.Trace(Constants.Workout, "cool down completed");
			CleanUp();
		}

		/// <summary>
		/// A speed override is added only for non-map workouts with Mps controls on consoles that
		/// can set kph. Spin bikes never get a resistance override. Incline and gear depend only on
		/// the controls present and the console's capability.
		/// </summary>
		protected virtual void AddApplicableDecorators(fenreVio.Api.DataObjects.Workout workout, FenreVioProConsole console)
		{
			if (workout?.IsGoogleMap == false && workout.HasControlsFor(ControlType.Mps) && console?.ConsoleInfo?.CanSetKph == true)
			{
				Decorators.Add(new UserOverrideSpeedDecorator());
			}

			if (console?.ConsoleInfo?.MachineType != ConsoleType.SpinBike)
			{
				if (workout.HasControlsFor(ControlType.Resistance) && console?.ConsoleInfo?.CanSetResistance == true)
				{
					Decorators.Add(new UserOverrideResistanceDecorator());
				}
			}

			if (workout.HasControlsFor(ControlType.Incline) && console?.ConsoleInfo?.CanSetIncline == true)
			{
				Decorators.Add(new UserOverrideInclineDecorator());
			}

			if (workout.HasControlsFor(ControlType.Gear) && console?.ConsoleInfo?.CanSetGear == true)
			{
				Decorators.Add(new UserOverrideGearDecorator());
			}
		}

		/// <summary>
		/// For a metric outside the table, this returns false and leaves controlType at its
		/// default.
		/// </summary>
		public virtual bool HasUserOverrideDecoratorOfType(MetricType metricType, out ControlType controlType)
		{
			if (!MetricControlTypeTable.TryGetValue(metricType, out controlType))
			{
				return false;
			}
			// An out parameter cannot be captured by a lambda, so the value is copied to a local
			// first.
			var localControlType = controlType;

			return (Decorators?.OfType<UserOverrideDecorator>()?.Any(x => x != null && x.ControlType == localControlType)).GetValueOrDefault(false);
		}

		public bool HasUserOverrideDecoratorOfType(BitField bitField)
		{
			return (Decorators?.OfType<UserOverrideDecorator>()?.Any(x => x != null && x.BitField == bitField)).GetValueOrDefault(false);
		}

		/// <summary>
		/// Enables every matching decorator, including ones already enabled, and logs each one.
		/// </summary>
		public virtual void EnableUserOverride(BitField bitField) => Decorators?.OfType<UserOverrideDecorator>()?.Where(x => x != null && x.BitField == bitField)?.ForEach(x =>
		{
			x.Enabled = true;
			Log.Trace(Constants.Workout, $"Enabling user override: {bitField}");
		});

		/// <summary>
		/// Skips decorators that are already enabled, so only real changes are logged.
		/// </summary>
		public virtual void EnableUserOverride(ControlType controlType) => Decorators?.OfType<UserOverrideDecorator>()?.
			Where(x => x != null && x.ControlType == controlType && !x.Enabled)?.ForEach(x =>
		{
			x.Enabled = true;
			Log.Trace(Constants.Workout, $"Enabling user override: {controlType}");
		});

		/// <summary>
		/// An unmapped metric is ignored silently. A mapped metric with no matching decorator is
		/// logged and ignored.
		/// </summary>
		public void EnableUserOverrides(MetricType metricType)
		{
			if (MetricControlTypeTable.TryGetValue(metricType, out var controlType))
			{
				if (Decorators?.OfType<UserOverrideDecorator>()?.Any(x => x != null && x.ControlType == controlType) != true)
				{
					Log.Trace(Constants.Workout, $"{controlType} was not found in Decorators, override will not occur");
					return;
				}
				EnableUserOverride(controlType);
			}
		}

		/// <summary>
		/// Enables all overrides only when at least one is disabled. A forced notification fires
		/// either way.
		/// </summary>
		public void EnableUserOverrides(bool forceNotifications = false)
		{
			Log.Trace(Constants.Workout, "BaseWorkoutRunner.EnableUserOverrides");
			if (Decorators?.OfType<UserOverrideDecorator>()?.Any(x => !x.Enabled) == true)
			{
				Log.Trace(Constants.Workout, "Enabling all user overrides");
				Decorators?.OfType<UserOverrideDecorator>()?.ForEach(x => { x.Enabled = true; });
			}
			if (forceNotifications)
			{
				_whenOverrideDecoratorChanged.OnNext(null);
			}
		}
        
		/// <summary>
		/// Records which overrides were enabled before turning them all off. With resetValues,
		/// every control type except those is reset to its latest value. For example, if only
		/// Incline was overridden, all other types are reset.
		/// </summary>
		public virtual void DisableUserOverrides(bool resetValues)
		{
			Log.Trace(Constants.Workout, "Disabling user overrides");
			var overriddenControlTypes = new HashSet<ControlType>(Decorators?.OfType<UserOverrideDecorator>()?.Where(x => x?.Enabled == true)?.Select(x => x.ControlType));
			Decorators?.OfType<UserOverrideDecorator>()?.ForEach(x => { x.Enabled = false; });
			if (resetValues)
			{
				// Enum.GetValues returns a ControlType array, so the cast to
				// IEnumerable<ControlType> succeeds.
				var valuesToReset = Enum.GetValues(typeof(ControlType)) as IEnumerable<ControlType>;
				var nonOverriddenControlTypes = valuesToReset.Where(x => !overriddenControlTypes.Contains(x));
				ControlAdapter?.ResetToLatest(nonOverriddenControlTypes);
			}
		}

		/// <summary>
		/// Returns early for an unmapped metric or one without a decorator. With resetValues, every
		/// control type other than this one is reset.
		/// </summary>
		public void DisableUserOverride(MetricType metricType, bool resetValues)
		{
			Log.Trace(Constants.Workout, $"Disabling user overrides: metricType:{metricType} resetValues:{resetValues}");
			if (MetricControlTypeTable.TryGetValue(metricType, out var controlType))
			{
				if (Decorators?.OfType<UserOverrideDecorator>()?.Any(x => x != null && x.ControlType == controlType) != true)
				{
					Log.Trace(Constants.Workout, $"{controlType} was not found in Decorators, disable override will not occur");
					return;
				}
			}
			else
			{
				return;
			}
			Decorators?.OfType<UserOverrideDecorator>()?.Where(x => x.ControlType == controlType)?.ForEach(x => { x.Enabled = false; });
			if (resetValues)
			{
				var valuesToReset = Enum.GetValues(typeof(ControlType)) as IEnumerable<ControlType>;
				var nonTypeControlTypes = valuesToReset.Where(x => x != controlType);
				ControlAdapter?.ResetToLatest(nonTypeControlTypes);
			}
		}

		/// <summary>
		/// Forwards any property change as a null signal. Stop and Dispose detach this handler.
		/// </summary>
		protected void HandleOverrideDecoratorChanged(object sender, PropertyChangedEventArgs e)
		{
			_whenOverrideDecoratorChanged.OnNext(null);
		}

		/// <summary>
		/// Acts only on successful, user-initiated commands while running. Only the first changed
		/// bit field that has an override decorator is enabled, and then the loop stops.
		/// </summary>
		protected virtual void HandleMetricChangeCommFinished(CommandCommItemResult commItemResult)
		{
			if(IsRunning && commItemResult?.Successful == true && commItemResult?.UserInitiated == true && commItemResult.BitsChanged.CountSafe() > 0)
			{
				foreach(var bitsChanged in commItemResult.BitsChanged)
				{
					if(HasUserOverrideDecoratorOfType(bitsChanged))
					{
						Log.Trace(Constants.Workout, $"MetricChangeCommFinished, {bitsChanged} bit field changed, enabling user override");
						EnableUserOverride(bitsChanged);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Besides normal running, a belt-based machine mid-workout in Pause or Dmk also counts. So
		/// a change made on the console in those states still switches that control to user
		/// override.
		/// </summary>
		protected virtual void HandleControlValueChangedOnConsole(BitField bitField)
		{
			var isBeltAndStep = Console?.EquipmentConsole?.PrimaryDevice?.Device.IsBeltBasedMachine() == true &&
								HasStartedWorkout && !HasStartedCoolDown &&
								(Console?.LatestBasicInfo?.CurrentState == ConsoleState.Pause ||
								 Console?.LatestBasicInfo?.CurrentState == ConsoleState.Dmk);
			if ((IsRunning || isBeltAndStep) && HasUserOverrideDecoratorOfType(bitField))
			{
				Log.Trace(Constants.Workout, $"ControlValueChangedOnConsole, {bitField} bit field changed, enabling user override");
				EnableUserOverride(bitField);
			}
		}

		/// <summary>
		/// Runs on the thread pool. A run context that disables competition takes precedence over
		/// an available service.
		/// </summary>
		protected virtual async Task StartCompetition(bool isRecovered)
		{
			await Task.Run(async () =>
			{
				if (RunContext?.DisableCompetition == true)
				{
					Log.Trace(Constants.Workout, "Competition is disabled for this run");
				}
				else if (CompetitionService != null)
				{
					await CompetitionService.StartCompetitionAsync(Console, Workout?.Id).ConfigureAwait(false);
				}
				else
				{
					Log.Trace(Constants.Workout, "CompetitionService was null when trying to start it");
				}
			});
		}

		/// <summary>
		/// Clears the service after ending it, so only the first call reaches it.
		/// </summary>
		protected virtual void EndCompetition(bool workoutComplete)
		{
			CompetitionService?.EndCompetition();
			CompetitionService = null;
		}

		/// <summary>
		/// Requires HRTrainingService to be non-null, since it is dereferenced directly. It passes
		/// the workout's heart-rate zones and this run's generated id.
		/// </summary>
		protected void StartHRTrainingService()
		{
			HRTrainingService.Start(Console, Workout, Workout.HeartRateZones, WolfGeneratedId);
		}

		protected void StopHRTrainingService()
		{
			HRTrainingService.Stop();
		}

		protected void StartChangingWorkoutLevelingFeature()
		{
			if(WorkoutChangeLevel != null)
			{
				WorkoutChangeLevel.Start();
			}
		}

		/// <summary>
		/// On failure, logs the expected states next to the actual one and returns false.
		/// </summary>
		protected bool IsConsoleStateAcceptable(List<ConsoleState> acceptableStates)
		{
			if (!acceptableStates.Contains(Console.LatestBasicInfo.CurrentState))
			{
				Log.Error(Constants.Workout,
					$"console not in an acceptable state.  Expected one of: {acceptableStates.ToDelimitedString(",")}.  The console is in state: {Console.LatestBasicInfo.CurrentState}");
				return false;
			}

			return true;
		}

		/// <summary>
		/// TargetValue is truncated to whole seconds, then raised to the minimum. For example, 45.9
		/// becomes 45 and then 60, while 300 stays 300. A null workout gives the default.
		/// </summary>
		protected int GetTimeoutSeconds(fenreVio.Api.DataObjects.Workout workout, int defaultTimeoutSeconds, int minimumTimeoutSeconds)
		{
			var timeoutSecondsPreUserConfiguration = (int?)workout?.TargetValue;
			return timeoutSecondsPreUserConfiguration == null
				? defaultTimeoutSeconds
				: Math.Max(timeoutSecondsPreUserConfiguration.Value, minimumTimeoutSeconds);
		}

		/// <summary>
		/// Setting ControlAdapter to null goes through the setter, which publishes nothing for
		/// null. Each field is nulled after disposal, so a repeat call finds nothing left to
		/// dispose.
		/// </summary>
		protected virtual void CleanUp()
		{
			Log.Trace(Constants.Workout, "Cleaning up workout runner");
			
			ControlAdapter?.Dispose();
			ControlAdapter = null;

			stateSubscriber?.Dispose();
			stateSubscriber = null;

			restoredPauseEndedSub?.Dispose();
			restoredPauseEndedSub = null;

			warmupStartedSub?.Dispose();
			warmupStartedSub = null;

			workoutStartedSub?.Dispose();
			workoutStartedSub = null;

			coolDownStartedSub?.Dispose();
			coolDownStartedSub = null;
			
			competitionsMomentSub?.Dispose();
			competitionsMomentSub = null;
		}

		/// <summary>
		/// Runs once. It turns overrides off without resetting values, unhooks and disposes the
		/// override decorators, then removes both calorie-multiplier decorator kinds and every
		/// substitute from the change manager. It finishes with CleanUp, ending the competition,
		/// and disposing the change-level feature.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					DisableUserOverrides(false);
					Decorators?.OfType<UserOverrideDecorator>()?.Where(x => x != null)?.ForEach(x => { x.PropertyChanged -= HandleOverrideDecoratorChanged; x.Dispose(); });
					Decorators?.Clear();
					Console.ChangeManager.Decorators.RemoveAll(x => x is CalorieMultiplierDecorator);
					Console.ChangeManager.Decorators.RemoveAll(x => x is AerobicCalorieMultiplierSubstitute);
					Console.ChangeManager.Substitutes.Clear();
					CleanUp();
					EndCompetition(false);
					WorkoutChangeLevel?.Dispose();
					WorkoutChangeLevel = null;
				}
			    disposedValue = true;
			}
		}

		public void Dispose() => Dispose(true);
	}
}
