/*
 * Empties an Akavache cache by invalidating all entries, then flushing, then vacuuming, in a
 * blocking and an awaitable variant. Each variant serializes its own callers: the blocking one
 * through a monitor lock and the async one through a one-slot semaphore. The two guards are
 * separate, so a blocking wipe and an async wipe can run at the same time. Both return at once for
 * a null cache and, by default, log failures instead of rethrowing them.
 */
using System;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Logger;

namespace fenreVio.Api.Util
{
    public static class CacheUtil
    {
        private const string Tag = "Cache";
        /// <summary>
        /// Guards only WipeEntireCache; because it is static, every cache instance shares it.
        /// </summary>
        private static readonly object cacheWipeLock = new object();
        /// <summary>
        /// Initial count 1 lets one WipeEntireCacheAsync run at a time across all caches.
        /// </summary>
        private static readonly SemaphoreSlim ss = new SemaphoreSlim(1);

        public static void WipeEntireCache(IBlobCache cache, bool handleExceptions = true)
        {
            if (cache == null)
            {
                return;
            }

            lock (cacheWipeLock)
            {
                try
                {
                    // Invalidate entire cache
                    cache.InvalidateAll().Wait();
                    // Wait until cache is flushed
                    cache.Flush().Wait();
                    // Wait until cache is vacuumed
                    cache.Vacuum().Wait();
                }
                catch (Exception e)
                {
                    // With handleExceptions false, the error reaches the caller unchanged and
                    // nothing is logged.
                    if (!handleExceptions)
                        throw;
                    
                    // GetBaseException logs the innermost exception rather than any wrapper around
                    // it.
                    Log.Error(Tag, $"Exception thrown when attempting to invalidate, flush, and vacuum cache in {nameof(WipeEntireCache)}", e.GetBaseException());
                }
            }
        }

        public static async Task WipeEntireCacheAsync(IBlobCache cache, bool handleExceptions = true)
        {
            if (cache == null)
            {
                return;
            }

            // Acquired before the try, so the finally releases only a slot that was actually
            // taken.
            await ss.WaitAsync();

            try
            {
                // Invalidate entire cache
                await cache.InvalidateAll();
                // Wait until cache is flushed
                await cache.Flush();
                // Wait until cache is vacuumed
                await cache.Vacuum();
            }
            catch (Exception e)
            {
                if (!handleExceptions)
                    throw;

                Log.Error(Tag, $"Exception thrown when attempting to invalidate, flush, and vacuum cache in {nameof(WipeEntireCacheAsync)}", e.GetBaseException());
            }
            finally
            {
                ss.Release();
            }
        }
    }
}
