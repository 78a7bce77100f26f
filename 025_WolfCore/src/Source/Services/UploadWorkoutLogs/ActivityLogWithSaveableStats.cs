/*
 * Pairs an activity log with a log item id. It exposes the log's stats through a property that is
 * serialized with a custom stat group converter.
 */
using System;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Util;
using Newtonsoft.Json;

namespace Wolf.Core.Source.Services.UploadWorkoutLogs
{
    public class ActivityLogWithSaveableStats
    {
        public ActivityLog ActivityLog { get; set; }
        public Guid LogItemId { get; }

        public ActivityLogWithSaveableStats(ActivityLog activityLog, Guid logItemId)
        {
            ActivityLog = activityLog;
            LogItemId = logItemId;
        }

        /// <summary>
        /// Reads and writes go straight to the wrapped log, so ActivityLog must be non-null
        /// whenever Stats is used.
        /// </summary>
        [JsonConverter(typeof(StatGroupConverter))]
        public ActivityLog.StatGroup Stats
        {
            get => ActivityLog.Stats;
            set => ActivityLog.Stats = value;
        }
    }
}
