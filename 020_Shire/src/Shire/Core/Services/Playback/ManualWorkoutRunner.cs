/*
 * Runs a manual workout on top of JustInTimeWorkoutRunner, with no competition, no decorators and
 * empty console feedback handlers. Each phase start commands the console only when it is not
 * already in that state. The workout finishes on whichever comes first: the console entering cool
 * down, or the target metric reaching Workout.TargetValue while the console is in an accepted
 * state.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using fenreVio.CrashReporter;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util.Extensions;

using Workout = fenreVio.Api.DataObjects.Workout;
using Pelrenia.Core.Console;

namespace Shire.Core.Services.Playback
{
    public class ManualWorkoutRunner : JustInTimeWorkoutRunner
    {
        /// <summary>
        /// Always uses the default on-demand context and a null competition service.
        /// </summary>
        public ManualWorkoutRunner (FenreVioProConsole console, bool isMetric, double userWeightKgs, Workout workout, Workout warmUp = null, Workout coolDown = null, IObservable<bool> whenIsLoading = null, string wolfGeneratedId = null)
            : base (console: console, isMetric: isMetric, userWeightKgs: userWeightKgs, workout: workout, workoutContext: WorkoutRunnerContext.DefaultOnDemandContext, competitionService: null, warmUp: warmUp, coolDown: coolDown, whenIsLoading: whenIsLoading, wolfGeneratedId: wolfGeneratedId)
        {
        }

	    /// <summary>
	    /// Completes at once; manual workouts have no competition to start.
	    /// </summary>
	    protected override async Task StartCompetition (bool isRecovered)
	    {
		    await Task.FromResult<object> (null).ConfigureAwait (false);
	    }

		protected override void EndCompetition (bool workoutComplete)
		{
		}

        public override async Task<bool> Start()
        {
            Log.Trace("Workout", "Starting Manual Workout");

            var result = await base.Start().ConfigureAwait(false);

            return result;
        }

        protected override void StartWarmUp ()
        {
            if (Console?.LatestBasicInfo?.CurrentState != ConsoleState.WarmUp)
            {
                // Warm up starts at defaultKph with 0 grade and 1 for the last two values.
                Console?.StartWarmUp(defaultKph, 0, 1, 1);
            }
        }

		protected override void StartWorkout ()
		{
            if (Console?.LatestBasicInfo?.CurrentState != ConsoleState.Running)
			{
                // Starts from the console's current readings so the workout does not jump values,
                // falling back to defaultKph, 0 and 1 when readings are missing.
                var kph = Console?.LatestBasicInfo?.Kph ?? defaultKph;
                var grade = Console?.LatestBasicInfo?.Grade ?? 0;
                var resistance = Console?.LatestBasicInfo?.Resistance ?? 1;
                var gear = Console?.LatestBasicInfo?.Gear?.CurrentGear ?? 1;

                Console?.StartWorkout(kph, grade, resistance, gear);
			}
		}

		protected override void SetupAdapterForWorkout ()
		{
            // Marked started before the adapter and subscriber are built.
            HasStartedWorkout = true;
            ControlAdapter = new ControlAdapter(Workout.Target, Workout.Category(), Workout.Controls, Console, Decorators, WhenIsLoadingChanged);
			SetupStateSubscriber ();
		}

		private void SetupStateSubscriber ()
		{
            // Mapped to double so it can merge with the target-metric stream; the value itself is
            // unused.
            var cooldownState = Console?.WhenStateChanged?.Where(x => x.Current == ConsoleState.CoolDown)?.Select(_ => double.NaN);

			var whenTargetMetricChanged = ControlAdapter.WhenTargetMetricChanged
				.Where (x => x >= Workout.TargetValue && startCoolDownAcceptableStates.Any (s => s == Console?.LatestBasicInfo?.CurrentState));

			// Take(1) makes FinishWorkout run once for whichever trigger fires first. If the
			// console or its state stream is null, stateSubscriber stays null and neither trigger
			// is watched.
			stateSubscriber = cooldownState?.Merge (whenTargetMetricChanged)?.Take (1)?.SubscribeAsyncWithErrorLogging (async _ =>
			{
				await FinishWorkout (true).ConfigureAwait (false);
			});
		}

		protected override void StartCoolDown ()
		{
			if (Console?.LatestBasicInfo?.CurrentState != ConsoleState.CoolDown)
			{
                Console?.StartCoolDown(defaultKph, 0, 1, 1);
			}
		}

        /// <summary>
        /// Console feedback handling and decorator setup do nothing for manual workouts.
        /// </summary>
        protected override void HandleMetricChangeCommFinished(Pelrenia.FitPro1.Communication.CommandCommItemResult commItemResult)
        {}

	    protected override void HandleControlValueChangedOnConsole(Pelrenia.FitPro1.Bits.BitField bitField)
        {}

        protected override void AddApplicableDecorators(Workout workout, FenreVioProConsole console) {}
	}
}
