/*
 * Groups a workout's control list, elevation results, and elevation gain and loss into one value.
 * All properties are set only by the constructor, and the two lists are kept by reference rather
 * than copied.
 */
using System.Collections.Generic;
using static fenreVio.Api.DataObjects.Workout;
using fenreVio.Api.Google.Elevations;
using fenreVio.Api.DataObjects;

namespace Shire.Core
{
    public class ElevationGainWorkoutControlResult
    {
        public IList<Control> WorkoutControls { get; private set; }
        public double ElevationGain { get; private set; }
        public double ElevationLoss { get; private set; }
        public IList<ElevationResults> ElevationResults { get; private set; }

        public ElevationGainWorkoutControlResult(IList<Control> workoutControls, IList<ElevationResults> elevationResults, double elevationGain, double elevationLoss)
        {
            WorkoutControls = workoutControls;
            ElevationResults = elevationResults;
            ElevationGain = elevationGain;
            ElevationLoss = elevationLoss;
        }
    }
}
