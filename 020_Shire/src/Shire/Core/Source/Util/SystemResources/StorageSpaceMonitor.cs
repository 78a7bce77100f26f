using System;
using System.Threading;
using System.Threading.Tasks;
using fenreVio.Logger;
using Shire.Core.Services;

namespace Shire.Core.Source.Util.SystemResources
{
    /// <summary>
    /// Checks the free disk space now and then (at start, then every hour) and raises LowDiskSpaceEvent when the
    /// external or internal storage has less free space than expected. Built-in consoles keep more data (logs,
    /// videos), so they expect more free space.
    /// </summary>
    public class StorageSpaceMonitor : IDisposable
    {
        private const string Tag = "DiskSpace";
        private const ulong MegaByte = 1024 * 1024;
        private static readonly TimeSpan CheckInterval = TimeSpan.FromHours(1);

        private readonly ISystemResources systemResources;
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly ulong freeSpaceExpected;
        private readonly ulong freePercentExpected;
        private readonly Timer timer;

        public event Func<DiskSpaceEvent, Task> LowDiskSpaceEvent;

        public StorageSpaceMonitor(ISystemResources systemResources, IFeatureFlagManager featureFlagManager, bool isBuiltIn)
        {
            this.systemResources = systemResources;
            this.featureFlagManager = featureFlagManager;
            freeSpaceExpected = (isBuiltIn ? 1024UL : 256UL) * MegaByte;
            freePercentExpected = isBuiltIn ? 10UL : 5UL;
            timer = new Timer(_ => CheckStorageSpace(), null, TimeSpan.FromMinutes(1), CheckInterval);
        }

        /// <summary>
        /// Compares the free space with what is expected; when either storage is short, the listeners hear of it.
        /// </summary>
        public void CheckStorageSpace()
        {
            try
            {
                var externalFree = systemResources.ExternalFreeDiskSpace;
                var internalFree = systemResources.InternalFreeDiskSpace;
                var externalPercent = systemResources.ExternalPercentFreeDiskSpace;
                var internalPercent = systemResources.InternalPercentFreeDiskSpace;

                var hasLowStorage = externalFree < freeSpaceExpected || internalFree < freeSpaceExpected ||
                                    externalPercent < freePercentExpected || internalPercent < freePercentExpected;
                if (!hasLowStorage)
                    return;

                var diskSpaceEvent = new DiskSpaceEvent(externalFree, freeSpaceExpected, internalFree, freeSpaceExpected,
                    externalPercent, freePercentExpected, internalPercent, freePercentExpected);
                Log.Warn(Tag, $"Low storage space: {diskSpaceEvent}");
                LowDiskSpaceEvent?.Invoke(diskSpaceEvent);
            }
            catch (Exception ex)
            {
                Log.Error(Tag, $"Storage space check failed: {ex.Message}", ex);
            }
        }

        public void Dispose() => timer.Dispose();
    }
}
