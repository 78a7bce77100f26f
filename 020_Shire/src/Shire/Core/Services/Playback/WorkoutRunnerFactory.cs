using System;
using static fenreVio.Api.DataObjects.Workout;
using Shire.Core.Api.FenreVio.DataObjects;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;

namespace Shire.Core.Services.Playback
{
	public class WorkoutRunnerFactory : IWorkoutRunnerFactory
	{
		private readonly ILiveWorkoutTranslatorService liveWorkoutTranslatorService;

		public WorkoutRunnerFactory(ILiveWorkoutTranslatorService liveWorkoutTranslatorService)
		{
			this.liveWorkoutTranslatorService = liveWorkoutTranslatorService;
		}

		public IWorkoutRunner CreateWorkoutRunner(FenreVioProConsole console, bool isMetric, double userWeightKgs, double userAge, bool userMale, Workout workout, WorkoutRunnerContext workoutContext, ICompetitionService competitionService, IHRTrainingService hrTrainingService, IWorkoutFeatureService workoutFeatureService, bool isClub, bool hasLoggedInUser, Workout warmup = null, Workout cooldown = null, IObservable<bool> whenIsLoading = null, string wolfGeneratedId = null)
		{
			IWorkoutRunner workoutRunner;
			// Scheduled live and pre-scheduled contexts get the live runners whatever other type
			// the workout has.
			if (workoutContext.Context == Workout.WorkoutContext.ScheduledLive || workoutContext.Context == Workout.WorkoutContext.ScheduledPre)
			{
				if (workout.IsStrengthWorkout())
					workoutRunner = new LiveStrengthWorkoutRunner(console, isMetric, userWeightKgs, workout, workoutContext, competitionService, warmup, cooldown, liveWorkoutTranslatorService, whenIsLoading, wolfGeneratedId);
				else
					workoutRunner = new LiveWorkoutRunner(console, isMetric, userWeightKgs, workout, workoutContext, competitionService, warmup, cooldown, liveWorkoutTranslatorService, whenIsLoading, wolfGeneratedId);
			}
			else if (workout.IsStrengthWorkout())
				workoutRunner = new StrengthWorkoutRunner(console, isMetric, userWeightKgs, userAge, userMale, workout, workoutContext, competitionService, hrTrainingService, workoutFeatureService, warmup, cooldown, whenIsLoading, wolfGeneratedId);
			else if (workout.IsVideoWorkout())
				workoutRunner = new OnDemandWorkoutRunner(console, isMetric, userWeightKgs, workout, workoutContext, competitionService, hrTrainingService, workoutFeatureService, warmup, cooldown, whenIsLoading, wolfGeneratedId);
			else if (workout.IsGoogleMap)
				workoutRunner = new MapWorkoutRunner(console, isMetric, userWeightKgs, workout, workoutContext, competitionService, hrTrainingService, workoutFeatureService, warmup, cooldown, whenIsLoading, wolfGeneratedId);
			else if (workout.IsTimeDistanceWorkout())
				workoutRunner = new TimeDistanceWorkoutRunner(console, isMetric, userWeightKgs, workout, warmup, cooldown, whenIsLoading, wolfGeneratedId);
			else if (isClub && !hasLoggedInUser)
				workoutRunner = new ClubGuestManualWorkoutRunner(console, isMetric, userWeightKgs, workout, whenIsLoading, wolfGeneratedId);
			else
				workoutRunner = new ManualWorkoutRunner(console, isMetric, userWeightKgs, workout, warmup, cooldown, whenIsLoading, wolfGeneratedId);

			// Init is always called here, so callers receive a ready runner and must not
			// initialise it again.
			workoutRunner.Init();
			return workoutRunner;
		}
	}
}
