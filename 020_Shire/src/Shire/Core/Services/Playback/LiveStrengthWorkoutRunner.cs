/*
 * Live runner for strength workouts. It adds no behaviour of its own. It forwards every argument
 * unchanged to LiveWorkoutRunner and also implements IEquipmentlessWorkoutRunner.
 */
using fenreVio.Api.DataObjects;
using Shire.Core.FitPro.Console;
using System;

namespace Shire.Core.Services.Playback
{
    public class LiveStrengthWorkoutRunner : LiveWorkoutRunner, IEquipmentlessWorkoutRunner
    {
        public LiveStrengthWorkoutRunner(
            FenreVioProConsole console,
            bool isMetric,
            double userWeightKgs,
            Workout workout,
            WorkoutRunnerContext workoutContext,
            ICompetitionService competitionService,
            Workout warmUp,
            Workout coolDown,
            ILiveWorkoutTranslatorService liveWorkoutTranslatorService,
            IObservable<bool> whenIsLoading = null,
            string wolfGeneratedId = null)
            : base(
            console,
            isMetric,
            userWeightKgs,
            workout,
            workoutContext,
            competitionService,
            warmUp,
            coolDown,
            liveWorkoutTranslatorService,
            whenIsLoading,
            wolfGeneratedId)
        {
        }
    }
}
