/*
 * Shared base for runners that play a workout made of timed controls. Subclasses supply the
 * control adapter and the end-of-workout subscription. SetupAdapterForWorkout first creates the
 * adapter, then calls SetupStateSubscriber, which reads ControlAdapter, then attaches decorator
 * and console handlers. Warm-up, workout and cool-down each start the console with the workout's
 * time-zero control values, unless the console already reports that state. CleanUp disposes the
 * subscriptions and stops heart-rate training.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BitField = Pelrenia.FitPro1.Bits.BitField;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MathNet.Numerics;
using MoreLinq;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Services.Playback.Decorators;
using Shire.Core.Util.Extensions;
using Shire.Core.Util.Units;
using Pelrenia.Core.Console;
using UnitConversion;
using Pelrenia.Core.Util;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.Services.Playback
{
	public abstract class PreDeterminedWorkoutRunner : BaseWorkoutRunner
	{
		#region Subscribers

		/// <summary>
		/// Each subscription is kept so it can be disposed before being replaced and again in
		/// CleanUp.
		/// </summary>
		protected IDisposable followWorkoutMetricChangedSub;
		protected IDisposable commandCommItemResultSub;
		protected IDisposable controlValueChangedOnConsoleSub;

		#endregion

		#region Methods

		/// <summary>
		/// Called from SetupAdapterForWorkout each time it runs; the result becomes ControlAdapter.
		/// </summary>
		protected abstract IControlAdapter GetControlAdapter();
		/// <summary>
		/// Runs after ControlAdapter has been assigned, so implementations may subscribe to the
		/// adapter's streams.
		/// </summary>
		protected abstract void SetupStateSubscriber();

		#endregion

		#region Service Properties

		public IWorkoutFeatureService WorkoutFeatureService { get; set; }

		#endregion

		#region Constructor

		public PreDeterminedWorkoutRunner(FenreVioProConsole console, bool isMetric, double userWeightKgs, Workout workout, WorkoutRunnerContext workoutContext, ICompetitionService competitionService, IHRTrainingService hrTrainingService, IWorkoutFeatureService workoutFeatureService, Workout warmUp = null, Workout coolDown = null, IObservable<bool> whenIsLoading = null, string wolfGeneratedId = null) : base(console, isMetric, userWeightKgs, workout, workoutContext, competitionService, warmUp: warmUp, coolDown: coolDown, whenIsLoading: whenIsLoading, wolfGeneratedId: wolfGeneratedId)
		{
			WorkoutFeatureService = workoutFeatureService;
		}

		#endregion

		#region Lifecycle Methods

		public override async Task<bool> Start()
		{
			// The competition starts after the base start, whatever the result, and is told
			// whether this run was recovered.
			var started = await base.Start();

			await StartCompetition(recovered);

			return started;
		}

		#endregion

		#region Overrides

		protected override void StartWarmUp()
		{
			// Skipping when already in warm-up avoids restarting it with fresh values.
			if (Console?.LatestBasicInfo?.CurrentState != ConsoleState.WarmUp)
			{
				GetFirstValues(WarmUp, IsMetric, out var firstKph, out var firstIncline, out var firstResistance,
					out var firstGear);

				Console?.StartWarmUp(firstKph, firstIncline, firstResistance, firstGear);
			}
		}

		protected override void StartWorkout()
		{
			if (Console?.LatestBasicInfo?.CurrentState != ConsoleState.Running)
			{
				GetFirstValues(Workout, IsMetric, out var firstKph, out var firstIncline, out var firstResistance,
					out var firstGear);

				var kph = Console?.LatestBasicInfo?.Kph ?? 0.0;
				// Only axes the workout controls take their time-zero value. Others keep the
				// console's live reading, so with no speed controls and the console at 6 kph, 6
				// kph is sent. Unreported resistance and gear fall back to 1, and grade falls back
				// to 0.
				var kphToSet = Workout?.HasControlsFor(Workout.Control.ControlType.Mps) ?? false
					? firstKph
					: kph;
				var inclineToSet = Workout?.HasControlsFor(Workout.Control.ControlType.Incline) ?? false
					? firstIncline
					: Console?.LatestBasicInfo?.Grade ?? 0.0;
				var resistanceToSet = Workout?.HasControlsFor(Workout.Control.ControlType.Resistance) ?? false
					? firstResistance
					: Console?.LatestBasicInfo?.Resistance ?? 1;
				var gearToSend = Workout?.HasControlsFor(Workout.Control.ControlType.Gear) ?? false
					? firstGear
					: Console?.LatestBasicInfo?.Gear?.CurrentGear ?? 1;

				Console?.StartWorkout(kphToSet,
					inclineToSet,
					resistanceToSet,
					gearToSend);
				// Overrides are disabled only when this call actually starts the workout.
				DisableUserOverrides(false);
			}

			// Heart-rate training and the competition metric feed are set up even when the console
			// was already running.
			StartHRTrainingService();
			SetupCompetitionMomentMetricSub();
		}

		protected override void SetupAdapterForWorkout()
		{
			// The adapter must exist before SetupStateSubscriber, which reads it.
			HasStartedWorkout = true;
			ControlAdapter = GetControlAdapter();

			SetupStateSubscriber();

			Decorators
				?.OfType<UserOverrideDecorator>()
				.Where(x => x != null)
				.ForEach(x =>
				{
					// Removing the handler before adding it keeps one handler per decorator when
					// this method runs more than once.
					x.PropertyChanged -= HandleOverrideDecoratorChanged;
					x.PropertyChanged += HandleOverrideDecoratorChanged;
				});

			// The previous subscriptions are disposed first, so repeated setup does not stack
			// handlers.
			commandCommItemResultSub?.Dispose();
			commandCommItemResultSub =
				Console?.EquipmentConsole?.WhenCommItemFinishes?.SubscribeWithErrorLogging(HandleMetricChangeCommFinished);
			controlValueChangedOnConsoleSub?.Dispose();
			controlValueChangedOnConsoleSub =
				Console?.EquipmentConsole?.WhenControlValueChangedOnConsole?.SubscribeWithErrorLogging(
					HandleControlValueChangedOnConsole);
		}

		protected override void StartCoolDown()
		{
			// Same guard as warm-up: a console already cooling down is not restarted.
			if (Console?.LatestBasicInfo?.CurrentState != ConsoleState.CoolDown)
			{
				GetFirstValues(CoolDown, IsMetric, out var firstKph, out var firstIncline, out var firstResistance,
					out var firstGear);
				Console?.StartCoolDown(firstKph, firstIncline, firstResistance, firstGear);
			}
		}

		protected override void SetUpAdapterForCoolDown()
		{
			base.SetUpAdapterForCoolDown();
			// The base adapter setup runs first, then overrides are disabled and decorator
			// handlers are detached without being re-attached.
			DisableUserOverrides(false);

			Decorators
				?.OfType<UserOverrideDecorator>()
				.Where(x => x != null)
				.ForEach(x => { x.PropertyChanged -= HandleOverrideDecoratorChanged; });
		}

		#endregion

		#region Private Methods

		public static void GetFirstValues(Workout workout, bool isMetric, out double firstKph, out double firstIncline,
			out double firstResistance, out int firstGear)
		{
			// With no time-zero speed control, the default is 2 kph when metric and 1 mph
			// converted to kph otherwise.
			var defaultKph = isMetric ? 2 : UnitUtil.EnsureKph(SpeedUnit.Mph, 1.0);

			// LastOrDefault means that when several controls of one type sit at time zero (within
			// AlmostEqual), the last one in the list wins.
			var firstSpeedControl = workout
			                       ?.Controls
			                       ?.LastOrDefault(x => x.Type == Workout.Control.ControlType.Mps && x.At.AlmostEqual(0));
			var firstInclineControl = workout
			                         ?.Controls
			                         ?.LastOrDefault(x => x.Type == Workout.Control.ControlType.Incline && x.At.AlmostEqual(0));
			var firstResistanceControl = workout
			                            ?.Controls
			                            ?.LastOrDefault(x =>
				                            x.Type == Workout.Control.ControlType.Resistance && x.At.AlmostEqual(0));
			var firstGearControl = workout
			                      ?.Controls
			                      ?.LastOrDefault(x => x.Type == Workout.Control.ControlType.Gear && x.At.AlmostEqual(0));

			// This marks the chosen controls as sent on the workout object itself, so calling this
			// method changes the workout's state.
			if (firstSpeedControl != null)
				firstSpeedControl.HasBeenSent = true;
			if (firstInclineControl != null)
				firstInclineControl.HasBeenSent = true;
			if (firstResistanceControl != null)
				firstResistanceControl.HasBeenSent = true;
			if (firstGearControl != null)
				firstGearControl.HasBeenSent = true;

			// Speed controls hold metres per second. For example, 2.5 m/s becomes 9 kph.
			firstKph = firstSpeedControl == null
				? defaultKph
				: UnitUtil.EnsureKph(SpeedUnit.Mps, firstSpeedControl.Value);
			firstIncline = firstInclineControl?.Value ?? Workout.DefaultIncline;
			firstResistance = firstResistanceControl?.Value ?? Workout.DefaultResistance;
			// The cast truncates, so a gear value of 3.7 becomes 3.
			firstGear = (int) (firstGearControl?.Value ?? Workout.DefaultGear);
		}

		protected override void CleanUp()
		{
			// Each subscription is nulled after disposal, so a second CleanUp or a later re-setup
			// finds nothing left to dispose.
			base.CleanUp();
			followWorkoutMetricChangedSub?.Dispose();
			followWorkoutMetricChangedSub = null;
			commandCommItemResultSub?.Dispose();
			commandCommItemResultSub = null;
			controlValueChangedOnConsoleSub?.Dispose();
			controlValueChangedOnConsoleSub = null;

			StopHRTrainingService();
		}

		#endregion
	}
}
