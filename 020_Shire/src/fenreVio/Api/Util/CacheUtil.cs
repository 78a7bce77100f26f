using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Logger;
using Shire.Core.Resources;

namespace fenreVio.Api.Util
{
    /// <summary>
    /// Wipes a cache in three ordered steps: invalidate all entries, flush pending writes, then
    /// vacuum to reclaim space.
    /// </summary>
    public static class CacheUtil
    {
        private const string Tag = "Cache";
        /// <summary>
        /// The lock serves the blocking wipe and the semaphore serves the async one, so a sync and
        /// an async wipe can still run at the same time.
        /// </summary>
        private static readonly object cacheWipeLock = new object();
        private static readonly SemaphoreSlim ss = new SemaphoreSlim(1);

        /// <summary>
        /// Use to do a full wipe of the cache
        /// </summary>
        /// <param name="handleExceptions">If the Vacuum fails due to the cache already being disposed, it throws an exception.  Set this to automatically catch and log the warning.</param>
        public static void WipeEntireCache(IBlobCache cache, bool handleExceptions = true)
        {
            // A null cache, as left after BlobCacheService.Dispose, is a no-op.
            if (cache == null)
            {
                return;
            }

            // This seems to sometimes cause the main UI to freeze on iOS while flushing/invalidating,
            // lock to prevent multiple threads from wiping at the same time
            lock (cacheWipeLock)
            {
                try
                {
                    // Wait blocks the calling thread until each step ends; calling this on the UI
                    // thread stalls it for the whole wipe.
                    cache.InvalidateAll().Wait();
                    cache.Flush().Wait();
                    cache.Vacuum().Wait();
                }
                catch (Exception ex)
                {
                    if (!handleExceptions)
                    {
                        throw;
                    }

                    // GetBaseException unwraps the AggregateException that Wait throws so the log
                    // shows the underlying error.
                    Log.Error(Tag, $"Exception thrown when attempting to invalidate, flush, and vacuum cache in {nameof(WipeEntireCache)}", ex.GetBaseException());
                }
            }
        }

        public static async Task WipeEntireCacheAsync(IBlobCache cache, bool handleExceptions = true)
        {
            if (cache == null)
            {
                return;
            }

            // This seems to sometimes cause the main UI to freeze on iOS while flushing/invalidating,
            // lock to prevent multiple threads from wiping at the same time
            await ss.WaitAsync();

            // The release sits in finally so a rethrown error cannot leave the semaphore held and
            // block every later wipe.
            try
            {
                try
                {
                    await cache.InvalidateAll();
                    await cache.Flush();
                    await cache.Vacuum();
                }
                catch (Exception ex)
                {
                    if (!handleExceptions)
                    {
                        throw;
                    }

                    Log.Error(Tag, $"Exception thrown when attempting to invalidate, flush, and vacuum cache in {nameof(WipeEntireCacheAsync)}", ex.GetBaseException());
                }
            }
            finally
            {
                ss.Release();
            }
        }
    }
}
