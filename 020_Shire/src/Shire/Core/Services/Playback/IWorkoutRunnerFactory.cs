/*
 * Builds an IWorkoutRunner for one workout on a console. It uses the user's units, weight, age and
 * whether the user is male, plus a runner context, three services, and club and login flags.
 * Warmup, cooldown, a loading signal and an id default to null.
 */
using Shire.Core.FitPro.Console;
using System;
using fenreVio.Api.DataObjects;

namespace Shire.Core.Services.Playback
{
    public interface IWorkoutRunnerFactory
    {
        IWorkoutRunner CreateWorkoutRunner(FenreVioProConsole console,
            bool isMetric,
            double userWeightKgs,
            double userAge,
            bool userMale,
            Workout workout,
            WorkoutRunnerContext workoutContext,
            ICompetitionService competitionService,
            IHRTrainingService hrTrainingService,
            IWorkoutFeatureService workoutFeatureService,
            bool isClub,
            bool hasLoggedInUser,
            Workout warmup = null,
            Workout cooldown = null,
            IObservable<bool> whenIsLoading = null,
            string wolfGeneratedId = null);
    }
}
