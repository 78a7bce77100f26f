/*
 * Workout phases for monitoring reports: warmup, in-workout and cooldown.
 */
namespace Wolf.Core.Util.Monitoring {
    public enum MonitoringReportTypes {
        Warmup,
        InWorkout,
        Cooldown
    }
}
