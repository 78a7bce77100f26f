/*
 * Wraps Akavache cache maintenance calls so that a failure is logged under the "Cache" tag instead
 * of reaching the caller. Each wrapper awaits the cache operation, and on any exception logs the
 * innermost exception together with an optional caller name. A failed vacuum, flush or
 * invalidation therefore looks the same as a successful one to the code that awaited it.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using fenreVio.Logger;

namespace Shire.Core.Util.Extensions
{
    public static class AkavacheExtensions
    {
        private const string Tag = "Cache";

        /// <summary>
        /// Turns a caller name into a suffix for the log text: "Logout" gives " in Logout", while
        /// null or empty gives nothing.
        /// </summary>
        private static string Message(string message)
        {
            return !string.IsNullOrEmpty(message) ? $" in {message}" : string.Empty;
        }

        public static async Task VacuumSafe(this IBlobCache cache, string caller = null)
        {
            try
            {
                await cache.Vacuum();
            }
            catch (Exception ex)
            {
                // GetBaseException logs the innermost cause rather than a wrapping exception.
                Log.Error(Tag, $"Failed to vacuum cache{Message(caller)}", ex.GetBaseException());
            }
        }

        public static async Task FlushSafe(this IBlobCache cache, string caller = null)
        {
            try
            {
                await cache.Flush();
            }
            catch (Exception ex)
            {
                Log.Error(Tag, $"Failed to flush cache{Message(caller)}", ex.GetBaseException());
            }
        }

        public static async Task InvalidateAllSafe(this IBlobCache cache, string caller = null)
        {
            try
            {
                // The caller is written as given here, even when null, unlike the error message,
                // which drops an empty caller.
                Log.Trace(Tag, $"Inavlidating all items in cache, caller: {caller}");
                await cache.InvalidateAll();
            }
            catch (Exception ex)
            {
                Log.Error(Tag, $"Failed to invalidate all items in cache{Message(caller)}", ex.GetBaseException());
            }
        }
    }
}
