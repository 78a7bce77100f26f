/*
 * Runs an on-demand workout on top of the shared predetermined runner. When the feature service
 * reports scaling available for this workout and machine type, it uses a scaling adapter;
 * otherwise it uses a video adapter. With the scaling adapter, user-override requests are dropped
 * if WorkoutChangeLevel explicitly disables them. When the workout ends, it starts cool-down
 * rather than finishing outright.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using BitField = Pelrenia.FitPro1.Bits.BitField;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.Bits;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util.Extensions;
using Pelrenia.Core.Console;
using fenreVio.CrashReporter;

namespace Shire.Core.Services.Playback
{
	public class OnDemandWorkoutRunner : PreDeterminedWorkoutRunner
	{
		public OnDemandWorkoutRunner(FenreVioProConsole console, bool isMetric, double userWeightKgs, Workout workout, WorkoutRunnerContext workoutContext, ICompetitionService competitionService, IHRTrainingService hrTrainingService, IWorkoutFeatureService workoutFeatureService, Workout warmUp = null, Workout coolDown = null, IObservable<bool> whenIsLoading = null, string wolfGeneratedId = null) : base(console, isMetric, userWeightKgs, workout, workoutContext, competitionService, hrTrainingService, workoutFeatureService, warmUp: warmUp, coolDown: coolDown, whenIsLoading: whenIsLoading, wolfGeneratedId: wolfGeneratedId)
		{
		}

		public override async Task<bool> Start()
		{
			Log.Trace("Workout", "Starting OnDemand Workout");
			var result = await base.Start().ConfigureAwait(false);

			return result;
		}

		public override void EnableUserOverride(BitField bitField)
		{
			// Only an explicit false blocks the override. A null WorkoutChangeLevel, a null flag,
			// or any non-scaling adapter passes the request to the base.
			if (ControlAdapter is IScalingControlAdapter && WorkoutChangeLevel?.EnableUserOverride == false)
				return;
			base.EnableUserOverride(bitField);
		}

		public override void EnableUserOverride(Workout.Control.ControlType controlType)
		{
			// Same rule as the BitField overload, applied per control type.
			if (ControlAdapter is IScalingControlAdapter && WorkoutChangeLevel?.EnableUserOverride == false)
				return;
			base.EnableUserOverride(controlType);
		}

		protected override IControlAdapter GetControlAdapter()
		{
			// Scaling is judged for the OnDemand context and the console's machine type, so the
			// same workout can get different adapters on different machines.
			if (WorkoutFeatureService.IsScalingAvailable(Workout, Workout.WorkoutContext.OnDemand,
				Console.ConsoleInfo.MachineType))
			{
				// This flag and the scaled workout details are passed to the adapter, which
				// decides how to apply them.
				var shouldUseLycanStartingLevel = WorkoutFeatureService.ShouldUseLycanStartingLevel(Workout);

				var adapter = new ScalingControlAdapter(Workout.Controls,
					Console,
					Decorators,
					shouldUseLycanStartingLevel,
					IsMetric,
					WhenIsLoadingChanged,
					Workout.GetScaledWorkoutDetails());
				return adapter;
			}

			return new VideoWorkoutControlAdapter(Workout.Controls, Console, Decorators, WhenIsLoadingChanged);
		}

		protected override void SetupStateSubscriber()
		{
			var isFinishedSignal = Console?.WhenStateChanged?.Where(x => x.Current == ConsoleState.CoolDown)
				                                                ?.Select(_ => double.NaN);
			// Both limits must be reached. For example, with GoalTime 1800 and TargetValue 1800, a
			// metric of 1799 does nothing and 1800 fires. The console state must also be
			// acceptable.
			var setupCoolDownSignal = ControlAdapter.WhenTargetMetricChanged.Where(x =>
				                           x >= Console.LatestBasicInfo.GoalTime &&
				                           x >= Workout.TargetValue &&
				                           startCoolDownAcceptableStates.Any(s => s == Console?.LatestBasicInfo?.CurrentState));
			// Take(1) limits the handler to one run, whichever signal arrives first; a null state
			// stream leaves no subscription.
			stateSubscriber = isFinishedSignal?.Merge(setupCoolDownSignal)
				              .Take(1)
				              .SubscribeAsyncWithErrorLogging(async _ =>
				              {
					              EndCompetition(true);

					              // The competition is ended before cool-down starts.
					              await StartCoolDownSafely().ConfigureAwait(false);
				              });
		}
	}
}
