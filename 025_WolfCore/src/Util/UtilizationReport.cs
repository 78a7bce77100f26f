using System;
using Wolf.Core.Services;

namespace Wolf.Core.Util
{
    /// <summary>
    /// Base of the in-workout utilization reports: the sampling interval and the workout the report
    /// covers, which the reports print with their sections.
    /// </summary>
    public abstract class UtilizationReport
    {
        public virtual TimeSpan SamplingInterval { get; private set; }

        public virtual string WorkoutId { get; private set; }

        public virtual string WorkoutCategory { get; private set; }

        public virtual bool IsRecoveryWorkout { get; private set; }

        protected UtilizationReport()
        {
        }

        protected UtilizationReport(TimeSpan samplingInterval)
        {
            SamplingInterval = samplingInterval;
        }

        /// <summary>
        /// Takes the workout's id, type and recovery state from the running workout container; with
        /// no container the previous values stay.
        /// </summary>
        public virtual void PopulateWorkoutInfo(IWorkoutSettings workoutSettings)
        {
            var container = workoutSettings?.WorkoutContainer;
            if (container == null)
            {
                return;
            }

            WorkoutId = container.Workout?.Id;
            WorkoutCategory = container.Workout?.Type.ToString();
            IsRecoveryWorkout = container.IsRecoveryWorkout;
        }
    }
}
