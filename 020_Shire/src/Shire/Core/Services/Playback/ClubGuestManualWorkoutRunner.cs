/*
 * Starts a guest session as a manual workout. It passes null for two of the base constructor's
 * parameters and starts the console with fixed values rather than values from a previous command.
 */
using fenreVio.Api.DataObjects;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using System;
using Pelrenia.Core.Console;

namespace Shire.Core.Services.Playback
{
    public class ClubGuestManualWorkoutRunner : ManualWorkoutRunner
    {
        /// <summary>
        /// Only forwards its arguments to the base class; warm-up and cool-down workouts are not
        /// part of this constructor.
        /// </summary>
        public ClubGuestManualWorkoutRunner(
            FenreVioProConsole console,
            bool isMetric,
            double userWeightKgs,
            Workout workout,
            IObservable<bool> whenIsLoading = null,
            string wolfGeneratedId = null)
            : base(console, isMetric, userWeightKgs, workout, null, null, whenIsLoading, wolfGeneratedId)
        { 
        }

        /// <summary>
        /// Does nothing if the console already reports Running. Otherwise it starts with the
        /// inherited defaultKph, incline 0, resistance 1 and gear 1.
        /// </summary>
        protected override void StartWorkout()
        {
            if (Console?.LatestBasicInfo?.CurrentState != ConsoleState.Running)
            {
                Console?.StartWorkout(
                    defaultKph,
                    0d,
                    1d,
                    1
                );
            }
        }
    }
}
