/*
 * Turns a finished workout's MetricStats into an ActivityLog. ToActivityLog builds the log from
 * the active console's info and the current user, workout and program ids. It then derives steps,
 * removes non-ascending calorie and meter readings, fills the summary and sets WolfGeneratedId, in
 * that order. Steps are worked out before sanitizing, from meter readings as received, while the
 * summary is built afterwards from the cleaned lists. If the log can't be built, null is returned
 * and none of the later steps run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using Shire.Core.ShireMvx;
using Shire.Core.Util;
using Shire.Core.Services;
using static fenreVio.Api.DataObjects.ActivityLog;
using static fenreVio.Api.DataObjects.ActivityLog.StatGroup;

namespace Wolf.Core.Services.UploadWorkoutLogs.InWorkout
{
    public interface IStatsToActivityLogTranslator
    {
        Task<ActivityLog> ToActivityLog(MetricStats metricStats);
    }

    public class StatsToActivityLogTranslator : IStatsToActivityLogTranslator
    {
        private readonly ILocalSettings localSettings;
        private readonly IFenrevioApiService fenrevioApi;
        private readonly IStatsCalculationService statsCalculationService;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly IDeviceInformation deviceInformation;
        private readonly IWorkoutSettings workoutSettings;

        public StatsToActivityLogTranslator(ILocalSettings localSettings,
            IFenrevioApiService fenrevioApi, IStatsCalculationService statsCalculationService,
            ICurrentConsoleService currentConsoleService, IDeviceInformation deviceInformation, IWorkoutSettings workoutSettings)
        {
            this.localSettings = localSettings;
            this.fenrevioApi = fenrevioApi;
            this.currentConsoleService = currentConsoleService;
            this.statsCalculationService = statsCalculationService;
            this.deviceInformation = deviceInformation;
            this.workoutSettings = workoutSettings;
        }

        public async Task<ActivityLog> ToActivityLog(MetricStats metricStats)
        {
            var log = await GenerateActivityLogFromStats(metricStats);

            if (log == null)
            {
                return log;
            }

            await statsCalculationService.CalculateSteps(log);

            SanitizeWorkoutStatGroupForAscendingValues(log.Stats);

            // Runs after CalculateSteps so that TotalSteps reads the step entries just added.
            await GenerateLogSummary(log);

            // When the workout runner has no id, a fresh GUID is used so the log still gets a
            // WolfGeneratedId. Otherwise the runner's id is reused.
            if (workoutSettings.WorkoutContainer?.WorkoutRunner?.WolfGeneratedId == null)
            {
                Log.Warn("MvxTrace", $"Cannot find WolfGeneratedId in WorkoutRunner. Creating a new WolfGeneratedId for {log.Id}");
                log.WolfGeneratedId = Guid.NewGuid().ToString();
            }
            else
            {
                log.WolfGeneratedId = workoutSettings.WorkoutContainer.WorkoutRunner.WolfGeneratedId;
            }

            return log;
        }

        private async Task<ActivityLog> GenerateActivityLogFromStats(MetricStats metricStats)
        {
            // Without local settings no log is built, and ToActivityLog returns null.
            if (localSettings == null)
            {
                return null;
            }

            // The null-conditional reads let the user, workout and program ids be null.
            // deviceInformation is read without a null check.
            var personID = fenrevioApi?.CurrentlyAuthenticatedUserId;
            var softwareNumber = deviceInformation.SoftwareNumber;
            var workoutId = workoutSettings?.WorkoutContainer?.Workout?.Id;
            var programId = workoutSettings?.WorkoutContainer?.ProgramId;
            var challengeId = workoutSettings?.WorkoutContainer?.ChallengeId;
            var log = MetricStatsToActivityLog.FromConsole(metricStats, currentConsoleService?.ActiveConsole?.ConsoleInfo, personID, softwareNumber, workoutId);
            // The activity log holds the program; it has no field for the challenge.
            log.ProgramId = programId;
            return log;
        }

        /// <summary>
        /// Only the calories and meters lists are checked, and each list that changes logs a
        /// warning naming it.
        /// </summary>
        private void SanitizeWorkoutStatGroupForAscendingValues(StatGroup statGroup)
        {
            if (statGroup == null)
            {
                return;
            }

            if (SanitizeWorkoutStatListForAscendingValues(statGroup.Calories))
            {
                LogSantizationWarning("Calories");
            }

            if (SanitizeWorkoutStatListForAscendingValues(statGroup.Meters))
            {
                LogSantizationWarning("Meters");
            }
        }

        /// <summary>
        /// Sanitize one of the stat lists to contain only ascending values
        /// </summary>
        private bool SanitizeWorkoutStatListForAscendingValues(List<Stat> stats)
        {
            // Returns true when any entry was removed. An empty list is left unchanged and returns
            // false.
            var count = stats.CountSafe();
            if (count == 0)
            {
                return false;
            }
            
            // A single reading is removed, leaving the list empty. This counts as sanitized, so
            // the caller logs a warning.
            if(count == 1)
            {
                Log.Trace("Workout", $"{nameof(StatsToActivityLogTranslator)} - {nameof(SanitizeWorkoutStatGroupForAscendingValues)}: Emptied stat list because it only contained one value.");
                stats.RemoveAt(0);
                
                return true;
            }

            // The reference point is the last entry in list order, not the one with the latest
            // offset, and that entry itself is never removed.
            var lastStatObject = stats.Last();
            var statsOutOfOrder = new List<Stat>();
            // Sorting works on a copy, so the original list keeps its order and only loses the
            // removed entries.
            var statsSorted = stats.OrderBy(s => s.Offset).ToList();
            var lastValue = statsSorted.First().Value;
            
            foreach(var stat in statsSorted)
            {
                bool statValueIsLessThanPreviousValue = stat.Value < lastValue;
                bool statOffsetIsGreaterThanLastOffset = stat.Offset > lastStatObject.Offset;
                bool lastValueIsGreaterThanStatValue = stat.Value > lastStatObject.Value; //edge case
                bool isNotSameObject = stat != lastStatObject;
                // A stat is dropped if it is below the last kept value, lies after the reference
                // entry's offset, or exceeds the reference entry's value. Example: offsets 0,
                // 1000, 2000, 3000 with values 5, 3, 8, 10 drops only the 3; if the last value
                // were 7, the 8 would also go. Comparisons involving null are false, so a null
                // value passes both value tests.
                if ((statValueIsLessThanPreviousValue || statOffsetIsGreaterThanLastOffset || lastValueIsGreaterThanStatValue) && isNotSameObject)
                {
                    statsOutOfOrder.Add(stat);
                }
                else
                {
                    // Only kept stats move the threshold, so one low reading doesn't lower the bar
                    // for the readings after it.
                    lastValue = stat.Value;
                }
            }

            foreach(var statToRemove in statsOutOfOrder)
            {
                stats.Remove(statToRemove);
            }

            //If we found statistics to remove, we found some out of order statistics
            return statsOutOfOrder.Count > 0;
        }

        /// <summary>
        /// Cumulative series (meters, steps, reps, average split) take their last value. Rate
        /// series are time-weighted over log.Duration, with heart rate ignoring zero readings.
        /// Calories go through the recorded, rower or rate-based order in CalculateTotalCalories.
        /// </summary>
        private async Task GenerateLogSummary(ActivityLog log)
        {
            var totalMeters = statsCalculationService.CalculateStatSummary(log.Stats.Meters);
            var totalCalories = await statsCalculationService.CalculateTotalCalories(log);
            var totalElevationGain = statsCalculationService.CalculateElevationGain(log);
            var averageFiveHundredSplit = statsCalculationService.CalculateStatSummary(log.Stats.AverageFiveHundredSplit);
            var bpm = statsCalculationService.CalculateStatSummary(log.Stats.Bpm, true, log.Duration);
            var watts = statsCalculationService.CalculateStatSummary(log.Stats.Watts, false, log.Duration);
            var normalizedPower = statsCalculationService.CalculateNormalizedPower(log.Stats.Watts, log.Duration);
            var spm = statsCalculationService.CalculateStatSummary(log.Stats.Spm, false, log.Duration);
            var fiveHundredSplit = statsCalculationService.CalculateStatSummary(log.Stats.FiveHundredSplit, false, log.Duration);
            var totalSteps = statsCalculationService.CalculateStatSummary(log.Stats.Steps);
            var totalReps = statsCalculationService.CalculateStatSummary(log.Stats.Reps);
            var cadence = statsCalculationService.CalculateStatSummary(log.Stats.Rpm, false, log.Duration);
            var resistance = statsCalculationService.CalculateStatSummary(log.Stats.Resistance, false, log.Duration);

            // The int casts truncate fractional step and rep totals. Only the five-hundred split
            // has its minimum recorded.
            log.Summary = new StatSummary
            {
                TotalMeters = totalMeters,
                TotalCalories = totalCalories,
                AverageFiveHundredSplit = averageFiveHundredSplit,
                TotalSteps = (int)totalSteps,
                TotalReps = (int)totalReps,
                TotalElevationGain = totalElevationGain,
                AverageBpm = bpm.average,
                MaxBpm = bpm.max,
                AverageWatts = watts.average,
                MaxWatts = watts.max,
                NormalizedPower = normalizedPower,
                AverageSPM = spm.average,
                MaxSPM = spm.max,
                MaxFiveHundredSplit = fiveHundredSplit.max,
                MinFiveHundredSplit = fiveHundredSplit.min,
                AverageResistance = resistance.average,
                AverageRPM = cadence.average
            };
        }

        private void LogSantizationWarning(string statGroupName)
        {
            Log.Warn("Workout", $"{nameof(StatsToActivityLogTranslator)} - {nameof(SanitizeWorkoutStatGroupForAscendingValues)} - {statGroupName} stats list contained non-ascending values and was sanitized.");
        }
    }
}
