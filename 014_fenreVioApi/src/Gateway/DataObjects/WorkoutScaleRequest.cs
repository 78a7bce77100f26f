using System.Collections.Generic;
using Pelrenia.Core;

namespace fenreVio.Api.Gateway.DataObjects
{
    /// <summary>
    /// One scale check sent to the gateway while a workout runs: the trailing heart-rate and rpm
    /// values and where the workout stands. The workout subset is sent only until the first reply.
    /// </summary>
    public class WorkoutScaleRequest
    {
        public string userId { get; set; }
        public string workoutId { get; set; }
        public string activityLogId { get; set; }

        public List<WorkoutScaleValueChangeData> heartRateValues { get; set; }
        public List<WorkoutScaleValueChangeData> rpmValues { get; set; }
        public int atValue { get; set; }
        public int currentScaleLevel { get; set; }

        public int lastPauseAtValue { get; set; }
        public int lastUserActionAtValue { get; set; }
        public int maxScaleLevel { get; set; }

        public bool isMockedWorkout { get; set; }
        public int softwareNumber { get; set; }

        public ConsoleType consoleType { get; set; }
        public string activePulseModel { get; set; }

        public WorkoutSubset scaleRequestWorkout { get; set; }
    }
}
