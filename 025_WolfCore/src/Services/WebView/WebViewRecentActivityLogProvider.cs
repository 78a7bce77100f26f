/*
 * Serves the most recent activity log from the injected monitor as JSON. Every request awaits the
 * monitor first and checks the key only afterwards. The "latest" key returns the log with its
 * Stats removed, "latestwithstats" returns it whole, and both return an empty string when the
 * monitor has no log.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using Newtonsoft.Json;
using Wolf.Core.Services.UploadWorkoutLogs;

namespace Wolf.Core.Services.WebView
{
    public class WebViewRecentActivityLogProvider : BaseWebViewDataProvider, IWebViewRecentActivityLogProvider
    {
        public const string SchemeString = "activitylog";
        public const string LatestString = "latest";
        public const string LatestWithStatsString = "latestwithstats";

        private const string KeyNotSupportedExceptionMessage = 
            "Recent log activities data provider didn't recognize key";

        private readonly IRecentActivityLogMonitor recentActivityLogMonitor;
        
        public override string Scheme => SchemeString;

        public WebViewRecentActivityLogProvider(IRecentActivityLogMonitor recentActivityLogMonitor)
        {
            this.recentActivityLogMonitor = recentActivityLogMonitor;
        }

        public override async Task<string> GetData(Uri uri)
        {
            string stringResult = "";
            
            // The log is fetched before the key is checked, so even an unsupported key waits on
            // the monitor before throwing.
            ActivityLog activityLog = await recentActivityLogMonitor.GetLatestLog();  

            if (activityLog != null)
            {
                stringResult = JsonConvert.SerializeObject(activityLog);
            }
            
            switch (uri.Host)
            {
                case LatestString:
                    // This step is skipped when there is no log or the log has no stats, because
                    // the serialized text then needs no change.
                    if (activityLog?.Stats !=null)
                    {

                        // Copies the log by round-tripping its JSON and clears Stats on the copy,
                        // so the object returned by the monitor is left unmodified.
                        ActivityLog activityLogClone = JsonConvert.DeserializeObject<ActivityLog>(stringResult);
                        activityLogClone.Stats = null;
                        stringResult = JsonConvert.SerializeObject(activityLogClone);
                    }
                    break;
                case LatestWithStatsString:
                    // The full serialization, stats included, is kept as it is.
                    break;
                default:
                    throw new KeyNotSupportedException(KeyNotSupportedExceptionMessage);
            }
            
            return stringResult;
        }

        public override string[] GetAllSupportedKeys()
        {
            return new[]
            {
                LatestString,
                LatestWithStatsString
            };
        }
    }
}
