/*
 * Holds a subset of workout data built from nested Workout types; it has no logic, so callers set
 * and read its properties directly.
 */
using System.Collections.Generic;
using fenreVio.Api.DataObjects;

namespace fenreVio.Api.Gateway.DataObjects
{ 
    public class WorkoutSubset
    {
        public List<Workout.TimestampedValue> HeartRateZones { get; set; }

        public virtual double TargetValue { get; set; }

        public Workout.VideoWorkoutMetadata Metadata { get; set; }

        public List<Workout.Control> Controls { get; set; }

        public int? StartingLevel { get; set; }
    }
}
