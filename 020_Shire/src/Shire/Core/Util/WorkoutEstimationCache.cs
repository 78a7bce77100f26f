/*
 * Stores workout estimation stats in an Akavache blob cache under a key built from version,
 * workout id, console identifier and user weight. Inserts skip junk stats and replace any earlier
 * entry. Reads swallow errors and report junk as a miss. Cleanup vacuums at most once a day, and a
 * null cache turns every operation into a no-op.
 */
using System;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Logger;
using Shire.Core.Util.Extensions;

namespace Shire.Core.Util
{
    public class WorkoutEstimationCache : IWorkoutEstimationCache
    {
        private readonly IBlobCache diskCache;

        /// <summary>
        /// Static, so the once-a-day throttle is shared by all instances; starting two days back
        /// lets the first Cleanup call vacuum.
        /// </summary>
        private static DateTime LastCleanup = DateTime.UtcNow.AddDays(-2);

        private static TimeSpan DiskCacheExpirationTime
        {
            // Next has an exclusive upper bound, so each insert gets a lifetime of 144 to 191
            // whole hours.
            get { return TimeSpan.FromHours(RandomHours.Next(144, 192)); }
        }

        private static Random RandomHours = new Random();

        public WorkoutEstimationCache(IBlobCache diskCache)
        {
            this.diskCache = diskCache;
        }

        public void AddEstimate(int version, string workoutId, int consoleIdentifier, double userKgs, WorkoutEstimator.Stats stats)
        {
            if (StatsAreJunk(stats))
            {
                return;
            }

            // Get the cache key
            string cacheKey = GenerateCacheKey(version, workoutId, consoleIdentifier, userKgs);
            try
            {
                // The old entry is invalidated before the insert, and both calls block until done;
                // any failure is only logged.
                diskCache?.InvalidateObject<WorkoutEstimator.Stats>(cacheKey).Wait();
                diskCache?.InsertObject(cacheKey, stats, DiskCacheExpirationTime).Wait();
            }
            catch (Exception ex)
            {
                Log.Error("Workout", "Could not add workout estimation to disk cache", ex);
            }
        }

        public async Task<WorkoutEstimator.Stats> GetEstimate(int version, string workoutId, int consoleIdentifier, double userKgs)
        {
            // Get the cache key
            var cacheKey = GenerateCacheKey(version, workoutId, consoleIdentifier, userKgs);

            WorkoutEstimator.Stats ans = null;

            // Try the disk cache
            try
            {
                // A missing or expired key surfaces as an exception, which the empty catch turns
                // into a null result.
                ans = diskCache != null ? await diskCache.GetObject<WorkoutEstimator.Stats>(cacheKey) : null;
            }
            catch
            {
            }

            // Check for junk
            return StatsAreJunk(ans) ? null : ans;
        }

        public async Task ClearDiskCache(bool vacuum = false)
        {
            if (diskCache != null)
            {
                await diskCache.InvalidateAllSafe($"{nameof(WorkoutEstimationCache)}: {nameof(ClearDiskCache)}");
                if (vacuum) await diskCache.VacuumSafe($"{nameof(WorkoutEstimationCache)}: {nameof(ClearDiskCache)}:");
            }
        }

        public async Task Clear(bool vacuum = false)
        {
            await ClearDiskCache(vacuum);
        }

        public async Task Cleanup()
        {
            // Returns early if the last vacuum ran less than a day ago.
            if (DateTime.UtcNow - LastCleanup < TimeSpan.FromDays(1)) return;
            if (diskCache != null)
                await diskCache.VacuumSafe($"{nameof(WorkoutEstimationCache)}: {nameof(Cleanup)}:");
            // Updated even when there is no cache, so the throttle still applies.
            LastCleanup = DateTime.UtcNow;
        }

        private bool StatsAreJunk(WorkoutEstimator.Stats stats)
        {
            if (stats == null) return true;

            // Only all three values exactly zero count as junk; a single zero field is kept.
            if (stats.Calories.Equals(0d) && stats.Meters.Equals(0d) && stats.Seconds.Equals(0d)) return true;

            return false;
        }

        protected virtual string GenerateCacheKey(int version, string workoutId, int consoleIdentifier, double userKgs)
        {
            var sb = new StringBuilder();
            sb.Append("WorkoutEstimation:");
            sb.Append(version);
            sb.Append(';');
            sb.Append(workoutId);
            sb.Append(';');
            sb.Append(consoleIdentifier);
            sb.Append(';');
            // For example, version 3, workout "abc", console 7 and 72.5 kg give
            // "WorkoutEstimation:3;abc;7;72.50000". Weights that differ only past the fifth
            // decimal share a key, and the current culture picks the decimal separator.
            sb.AppendFormat("{0:0.00000}", userKgs);
            return sb.ToString();
        }
    }
}
