/*
 * Sends one named analytics event, throttled: Track passes the event name and optional properties
 * to the analytics service only when one resolves and more than the minimum interval has passed
 * since the last attempt. The dependencies are looked up in the container on first use and cached
 * once found.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api.Environments;
using fenreVio.Logger;
using MvvmCross.Platform;
using Wolf.Core.Analytics;
using Wolf.Core.Services;
using Wolf.Core.Util.WolfEnvironments;

namespace Wolf.Core.Util
{
    public class ReportHelper
    {
        /// <summary>
        /// If resolution fails, this returns null and tries again on the next access.
        /// </summary>
        public ILocalSettings LocalSettings => _localSettings ?? (Mvx.TryResolve(out _localSettings) ? _localSettings : null);
        private ILocalSettings _localSettings;

        public Shire.Core.ShireMvx.IDeviceInformation DeviceInformation => _deviceInformation ?? (Mvx.TryResolve(out _deviceInformation) ? _deviceInformation : null);
        private Shire.Core.ShireMvx.IDeviceInformation _deviceInformation;

        public IWolfAnalytics Reporter => _reporter ?? (Mvx.TryResolve(out _reporter) ? _reporter : null);
        private IWolfAnalytics _reporter;

        private readonly string eventName;
        private readonly TimeSpan minDurationBetweenReports;
        /// <summary>
        /// Starts at DateTime.MinValue, so the first Track always passes the interval check.
        /// </summary>
        private DateTime lastReportTime;

        public ReportHelper(string eventName, TimeSpan minDurationBetweenReports = default(TimeSpan))
        {
            this.eventName = eventName;
            // A zero or omitted interval becomes 15 minutes, so an interval of exactly zero can't
            // be set.
            this.minDurationBetweenReports = minDurationBetweenReports == default(TimeSpan) ? TimeSpan.FromMinutes(15) : minDurationBetweenReports;
        }

        public async Task Track(Dictionary<string, object> properties = null)
        {
            if(this.Reporter != null && DateTime.UtcNow - this.lastReportTime > this.minDurationBetweenReports)
            {
                // The time is stored before sending, so a failed send still starts a new interval;
                // the failure is logged and not rethrown.
                this.lastReportTime = DateTime.UtcNow;

                try{
                    await this.Reporter.Track(this.eventName, properties);
                }
                catch (Exception e){
                    Log.Error("Analytics", "Failed to report event", e.GetBaseException());
                }
            }
        }
    }
}
