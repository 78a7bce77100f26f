/*
 * Frees cache storage when the disk runs low, then reports the low-space event to analytics. The
 * constructor subscribes CleanupStorage to the monitor's LowDiskSpaceEvent. Each raised event runs
 * a feature-flagged wipe of the local machine blob cache, attaches the free-space figures measured
 * after the wipe to the event, and sends the event through SystemAnalytics. A failed wipe is
 * reported as a fatal event, and in that case analytics is skipped.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api.Util;
using Shire.Core.Analytics;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Shire.Core.Source.Util.SystemResources;
using Pelrenia.Core.Services.Fatality;
using static Shire.Core.Source.Util.SystemResources.StorageSpaceMonitor;

namespace Wolf.Core.Services.File
{
    public class StorageSpaceCleanupMonitor : IStorageSpaceCleanupMonitor
    {
        private const string LogTag = "DiskSpace";
        
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IDeviceInformation deviceInformation;
        private readonly ISystemResources systemResources;
        private readonly StorageSpaceMonitor storageSpaceMonitor;
        private readonly IBlobCacheService blobCacheService;
        private readonly IFatalityService fatalityService;
        private readonly ICoreAnalytics analytics;

        public StorageSpaceCleanupMonitor(IFeatureFlagManager featureFlagManager, IDeviceInformation deviceInformation, ISystemResources systemResources, StorageSpaceMonitor storageSpaceMonitor, IBlobCacheService blobCacheService, IFatalityService fatalityService, ICoreAnalytics analytics)
        {
            this.featureFlagManager = featureFlagManager;
            this.deviceInformation = deviceInformation;
            this.systemResources = systemResources;
            this.storageSpaceMonitor = storageSpaceMonitor;
            this.blobCacheService = blobCacheService;
            this.fatalityService = fatalityService;
            this.analytics = analytics;
            // Because the handler is attached in the constructor, cleanup runs for every low-space
            // event the monitor raises after this object exists.
            storageSpaceMonitor.LowDiskSpaceEvent += CleanupStorage;
        }

        public async Task CleanupStorage(DiskSpaceEvent diskSpaceEvent)
        {
            // With the flag off, nothing is wiped and no post-cleanup figures are added, but the
            // event is still reported to analytics below.
            if (featureFlagManager.IsFeatureEnabled(FeatureFlags.StorageSpaceCleanupEnabled))
            {
                fenreVio.Logger.Log.Trace(LogTag, "Storage monitor reclaiming storage space.", null);

                try
                {
                    await CacheUtil.WipeEntireCacheAsync(blobCacheService.LocalMachine);
                }
                catch (Exception e)
                {
                    fenreVio.Logger.Log.Error("DeviceAdmin", "Wiping LocalMachine Cache failed", e);
                    // Built-in devices get the database-malformed message. Every other device gets
                    // the restart message, and so does the case where deviceInformation is null.
                    var userMessage = (deviceInformation?.IsBuiltIn ?? false) ? Shire.Core.Resources.AppStrings.database_malformed_error : Wolf.Core.Resources.AppStrings.fatal_please_restart;
                    fatalityService.ReportFatalEvent(e, userMessage, true);
                    // Returning here skips both the post-cleanup figures and the analytics report
                    // for this event.
                    return;
                }

                // Free space is read after the wipe, so the event carries the space left once
                // cleanup is done. The order is external then internal, with absolute values first
                // and then percentages.
                diskSpaceEvent.AddPostCleanupData(systemResources.ExternalFreeDiskSpace,
                    systemResources.InternalFreeDiskSpace,
                    systemResources.ExternalPercentFreeDiskSpace,
                    systemResources.InternalPercentFreeDiskSpace);
            }

            // An analytics failure is only logged and is not rethrown to whoever raised the event.
            try
            {
                await SystemAnalytics.LowDiskSpace(analytics, diskSpaceEvent);
            }
            catch (Exception e)
            {
                fenreVio.Logger.Log.Error("DeviceAdmin", "Failed to report disk cleanup results to Segment", e);
            }
        }
    }
}
