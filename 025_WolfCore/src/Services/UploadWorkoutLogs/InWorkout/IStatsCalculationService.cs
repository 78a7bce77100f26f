using fenreVio.Api.DataObjects;
using Shire.Core.Util;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api;

using ActivityLog = fenreVio.Api.DataObjects.ActivityLog;


namespace Wolf.Core.Services.UploadWorkoutLogs.InWorkout
{
    /// <summary>
    /// All stats calculations work on ActivityLog stat groups.
    /// </summary>
    public interface IStatsCalculationService
    {
        /// <summary>
        /// Calculates the elevation gain from altitude.
        /// </summary>
        /// <returns>The elevation gain.</returns>
        /// <param name="log">Log.</param>
        double CalculateElevationGain(ActivityLog log);

        /// <summary>
        /// Averages the statistics.
        /// </summary>
        /// <returns>The statistics.</returns>
        /// <param name="stats">Stats.</param>
        double CalculateStatSummary(List<ActivityLog.StatGroup.Stat> stats);

        (double average, double? max, double? min) CalculateStatSummary(List<ActivityLog.StatGroup.Stat> stats, bool ignoreZeroes, long duration);

        /// <summary>
        /// Uses the watts samples together with the duration.
        /// </summary>
        double CalculateNormalizedPower(List<fenreVio.Api.DataObjects.ActivityLog.StatGroup.Stat> watts, long duration);

        /// <summary>
        /// Calculates the total calories.
        /// </summary>
        /// <returns>The total calories.</returns>
        /// <param name="log">Log.</param>
        Task<double> CalculateTotalCalories(ActivityLog log);

        /// <summary>
        /// Sets the steps on the log itself rather than returning a value.
        /// </summary>
        Task CalculateSteps(ActivityLog log);
        
        /// <summary>
        /// Gets the default weight kg to be used if no weight is available
        /// </summary>
        double DefaultWeightKg { get; }
    }
}
