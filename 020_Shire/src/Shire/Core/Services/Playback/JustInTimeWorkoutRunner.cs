/*
 * Base for runners that send control values to the console while the workout plays. It adds one
 * value, a default start speed in kph, which depends on whether the user is metric.
 */
using fenreVio.Api.DataObjects;
using Shire.Core.FitPro.Console;
using Shire.Core.Util.Units;
using System;
using UnitConversion;
using SpeedUnit = UnitConversion.SpeedUnit;

namespace Shire.Core.Services.Playback
{

    public abstract class JustInTimeWorkoutRunner : BaseWorkoutRunner
    {
        protected readonly double defaultKph;

        public JustInTimeWorkoutRunner(
            FenreVioProConsole console,
            bool isMetric,
            double userWeightKgs,
            Workout workout,
            WorkoutRunnerContext workoutContext,
            ICompetitionService competitionService,
            Workout warmUp = null,
            Workout coolDown = null,
            IObservable<bool> whenIsLoading = null,
            string wolfGeneratedId = null)
            : base(console, isMetric, userWeightKgs, workout, workoutContext, competitionService, warmUp, coolDown, whenIsLoading, wolfGeneratedId)
        {
            // A metric user starts at 2 kph. Everyone else starts at 1 mph, converted to kph
            // (about 1.61 kph), so the console always gets kph.
            defaultKph = isMetric ? 2d : UnitUtil.EnsureKph(SpeedUnit.Mph, 1d);
        }
    }
}
