/*
 * Describes one refresh by its cause, time and elapsed time span.
 */
using System;

namespace Wolf.Core.Services.Refreshing
{
    public interface IRefreshPayload
    {
        RefreshCause Cause { get; }
        DateTime Time { get; }
        TimeSpan ElapsedTime { get; }
    }
}
