/*
 * Runs a map-category workout on top of the shared predetermined runner. Its control adapter is
 * built from the workout's target and the map category. The workout finishes on whichever comes
 * first: the console entering cool-down, or the adapter's target metric reaching the workout's
 * target value while the console is in an accepted state.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util.Extensions;
using Pelrenia.Core.Console;
using fenreVio.CrashReporter;

namespace Shire.Core.Services.Playback
{
	public class MapWorkoutRunner : PreDeterminedWorkoutRunner
	{
		public MapWorkoutRunner(FenreVioProConsole console, bool isMetric, double userWeightKgs, Workout workout, WorkoutRunnerContext workoutContext, ICompetitionService competitionService, IHRTrainingService hrTrainingService, IWorkoutFeatureService workoutFeatureService, Workout warmUp = null, Workout coolDown = null, IObservable<bool> whenIsLoading = null, string wolfGeneratedId = null) : base(console, isMetric, userWeightKgs, workout, workoutContext, competitionService, hrTrainingService, workoutFeatureService, warmUp: warmUp, coolDown: coolDown, whenIsLoading: whenIsLoading, wolfGeneratedId: wolfGeneratedId)
		{
		}

		public override async Task<bool> Start()
		{
			Log.Trace("Workout", "Starting Map Workout");

			var result = await base.Start().ConfigureAwait(false);

			return result;
		}

		protected override IControlAdapter GetControlAdapter()
		{
			return new ControlAdapter(Workout.Target, Workout.WorkoutCategory.Map, Workout.Controls, Console,
				Decorators, WhenIsLoadingChanged);
		}

		protected override void SetupStateSubscriber()
		{
			// Cool-down state changes are turned into NaN so they can merge with the double-valued
			// metric stream; the value itself is never read.
			var isFinishedSignal = Console?.WhenStateChanged?.Where(x => x.Current == ConsoleState.CoolDown)
				                                                ?.Select(_ => double.NaN);
			// Uses >=, so with a TargetValue of 5000 a metric of 5000 ends the workout. The
			// console's current state must also be in startCoolDownAcceptableStates.
			var setupCoolDownSignal = ControlAdapter.WhenTargetMetricChanged.Where(x =>
				                           x >= Workout.TargetValue &&
				                           startCoolDownAcceptableStates.Any(s => s == Console?.LatestBasicInfo?.CurrentState));
			// If Console or its state stream is null, the whole chain is null and no end signal is
			// watched. Take(1) makes the handler run once even if both signals fire.
			stateSubscriber = isFinishedSignal?.Merge(setupCoolDownSignal)
				              .Take(1)
				              .SubscribeAsyncWithErrorLogging(async _ =>
				              {
					              // The competition is closed before FinishWorkout runs.
					              EndCompetition(true);

					              await FinishWorkout(true).ConfigureAwait(false);
				              });
		}
	}
}
