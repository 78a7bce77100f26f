/*
 * Posts a "Low Disk Space" analytics event whose properties come from the DiskSpaceEvent's
 * AnalyticsProperties; unlike the Raygun reports, it adds no console UUID.
 */
using System.Threading.Tasks;
using Shire.Core.Source.Util;
using Shire.Core.Source.Util.SystemResources;

namespace Shire.Core.Analytics
{
    public static class SystemAnalytics
    {
        private const string EventLowDiskSpace = "Low Disk Space";

        public static Task LowDiskSpace(this ICoreAnalytics analytics, DiskSpaceEvent diskSpaceEvent)
        {
            return analytics.PostEvent(EventLowDiskSpace, diskSpaceEvent.AnalyticsProperties());
        }
    }
}
