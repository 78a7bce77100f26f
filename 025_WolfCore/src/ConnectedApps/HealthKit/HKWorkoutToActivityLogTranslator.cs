/*
 * Turns a HealthKit workout into an activity log in stages. The workout is reduced to metric
 * stats, and the stats are translated into a log. The workout's own timing, title, type and
 * identity then overwrite the matching log fields.
 */
using System;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Extensions;
using fenreVio.Logger;
using Shire.Core.ConnectedApps.HealthKit;
using Shire.Core.Util;
using Wolf.Core.Services.UploadWorkoutLogs.InWorkout;

namespace Wolf.Core.ConnectedApps.HealthKit
{
    public class HKWorkoutToActivityLogTranslator
    {
        private readonly IStatsToActivityLogTranslator statsToActivityLogTranslator;
        private readonly IHKWorkoutToMetricStatsTranslator hKWorkoutToMetricStatsTranslator;

        public HKWorkoutToActivityLogTranslator(IHKWorkoutToMetricStatsTranslator hKWorkoutToMetricStatsTranslator, IStatsToActivityLogTranslator statsToActivityLogTranslator)
        {
            this.hKWorkoutToMetricStatsTranslator = hKWorkoutToMetricStatsTranslator;
            this.statsToActivityLogTranslator = statsToActivityLogTranslator;
        }

        private void CheckToActivityLogAsyncParameters(IHKWorkoutWrapper workout)
        {
            // Fails before either translator runs, so a null workout never reaches ToMetricStats.
            if (workout == null) throw new ArgumentException(nameof(workout));
        }

        public async Task<ActivityLog> ToActivityLogAsync(IHKWorkoutWrapper workout)
        {
            CheckToActivityLogAsyncParameters(workout);

            var stats = hKWorkoutToMetricStatsTranslator.ToMetricStats(workout);
            var activityLog = await statsToActivityLogTranslator.ToActivityLog(stats);

            // These assignments come after the stats translation, so the workout's values replace
            // whatever the stats translator put in these fields.
            activityLog.Start = workout.StartDateUtc;
            activityLog.End = workout.EndDateUtc;
            // Converts seconds to milliseconds, and the cast truncates: 90.5 s gives 90500, and
            // 1.0004 s gives 1000.
            activityLog.Duration = (long)TimeSpan.FromSeconds(workout.DurationInSeconds).TotalMilliseconds;
            activityLog.Title = workout.Source;
            activityLog.Type = workout.FenreVioActivityType;
            activityLog.SoftwareNumber = 0;
            activityLog.MachineId = null;
            activityLog.Origin = ActivityLog.ActivityOrigin.ImportedFile.GetEnumMemberAttributeValue();
            activityLog.WolfGeneratedId = workout.Uuid;
            return activityLog;
        }
    }
}
