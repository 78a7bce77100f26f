/*
 * Immutable pair of a LaunchDarkly sync status and an optional exception, which is null when none
 * is given.
 */
using System;

namespace Shire.Core.LaunchDarkly
{
    public class LaunchDarklySyncState
    {
        public readonly LaunchDarklySyncStatus Status;

        public readonly Exception Error;

        public LaunchDarklySyncState(LaunchDarklySyncStatus status, Exception error = null)
        {
            Status = status;
            Error = error;
        }
    }
}
