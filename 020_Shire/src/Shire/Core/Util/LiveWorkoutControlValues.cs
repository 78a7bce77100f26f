/*
 * Plain mutable holder for one parsed caption line: eight float readings and a workout state,
 * filled by CaptionParser.
 */
namespace Shire.Core.Util
{
    public class LiveWorkoutControlValues
    {
        public float CurrentSeconds;
        public float SpeedMph;
        public float Incline;
        public float Resistance;
        public float TargetRPM;
        public float TargetWatts;
        public float TargetHRZone;
        public float TargetHR;
        public LiveWorkoutState WorkoutState;
    }
}
