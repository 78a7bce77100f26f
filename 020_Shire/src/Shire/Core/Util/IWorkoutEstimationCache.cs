/*
 * Stores workout estimator stats and retrieves them asynchronously, using the same four values for
 * both: version, workout id, console identifier and user weight in kg. Clear and ClearDiskCache
 * take an optional vacuum flag.
 */
using Shire.Core.FitPro.Console;
using System.Threading.Tasks;

namespace Shire.Core.Util
{
    public interface IWorkoutEstimationCache
    {
        void AddEstimate(int version, string workoutId, int consoleIdentifier, double userKgs, WorkoutEstimator.Stats stats);
        Task<WorkoutEstimator.Stats> GetEstimate(int version, string workoutId, int consoleIdentifier, double userKgs);

        Task ClearDiskCache(bool vacuum = false);
        Task Clear(bool vacuum = false);
        Task Cleanup();
    }
}
