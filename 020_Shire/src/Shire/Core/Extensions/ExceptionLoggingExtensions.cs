using System;
using fenreVio.Logger;

namespace Shire.Core.Extensions
{
    public static class ExceptionLoggingExtensions
    {
        /// <summary>
        /// Logs an exception caught on a background thread, where nothing else would report it.
        /// </summary>
        public static void LogThreadException(this Exception e)
        {
            Log.Error("Thread", $"Exception on a background thread: {e?.Message}", e);
        }
    }
}
