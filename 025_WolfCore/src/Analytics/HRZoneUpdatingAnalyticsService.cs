/*
 * Turns heart-rate zone updates into in-workout metrics. Each UpdateHRZoneMetrics call compares
 * three values against those saved from the previous call: the zone number, the in-target flag,
 * and whether heart-rate-monitor scaling mode is on. It does nothing if all three match or if no
 * metrics manager has been set. On a change it stops timing the previous zone, counts the entry
 * into a new zone, starts or stops the zone's time metric and starts the new zone's in-zone timer,
 * then saves the new values. SetInWorkoutMetricsManager must come first and resets the saved
 * values.
 */
using System;
using Shire.Core.Source.Api.FenreVio.Gateway.DataObjects;
using Shire.Core.Services;
using Wolf.Core.ViewModels.InWorkout.HRZones;

namespace Wolf.Core.Analytics
{
    public class HRZoneUpdatingAnalyticsService : IHRZoneUpdatingAnalyticsService
    {
        IInWorkoutMetricsManager inWorkoutMetrics;
        readonly IWorkoutFeatureService workoutFeatureService;

        /// <summary>
        /// Values from the last recorded update; zone 0 means no zone has been recorded since the
        /// last reset.
        /// </summary>
        int prevCurrentTargetZoneNum;
        bool prevInTargetZone;
        bool prevActivePulse;

        public HRZoneUpdatingAnalyticsService(IWorkoutFeatureService workoutFeatureService)
        {
            this.workoutFeatureService = workoutFeatureService;
        }

        public void UpdateHRZoneMetrics(int currentTargetZoneNum, bool inTargetZone)
        {
            if (inWorkoutMetrics == null || DidNothingChangeToRecordMetrics(currentTargetZoneNum, inTargetZone))
            {
                return;
            }

            StopRecordingPreviousZoneIfNeedBe(currentTargetZoneNum);

            // Bump the zone we now find ourselves in.
            IncrementCurrentZone(currentTargetZoneNum);

            StartStopCurrentZone(currentTargetZoneNum, inTargetZone);

            // Saving must come last: IncrementCurrentZone and StartRecordingWorkoutInZone compare
            // against the previous zone, so saving earlier would make every zone look unchanged.
            SaveCurrentValues(currentTargetZoneNum, inTargetZone);
        }

        public void SetInWorkoutMetricsManager(IInWorkoutMetricsManager value)
        {
            inWorkoutMetrics = value;
            // With the saved values cleared, the first update for a new manager counts as a
            // change, unless it reports zone 0, not in target, with monitor mode off.
            ResetCurrentValues();
        }

        private void ResetCurrentValues()
        {
            prevActivePulse = false;
            prevInTargetZone = false;
            prevCurrentTargetZoneNum = 0;
        }

        private void SaveCurrentValues(int currentTargetZoneNum, bool inTargetZone)
        {
            prevCurrentTargetZoneNum = currentTargetZoneNum;
            prevInTargetZone = inTargetZone;
            prevActivePulse = workoutFeatureService.IsScalingModeEnabled(ScalingMode.HeartRateMonitor);
        }

        bool DidNothingChangeToRecordMetrics(int currentTargetZoneNum, bool inTargetZone)
        {
            var activePulse = workoutFeatureService.IsScalingModeEnabled(ScalingMode.HeartRateMonitor);
            return prevActivePulse == activePulse
                   && prevCurrentTargetZoneNum == currentTargetZoneNum
                   && prevInTargetZone == inTargetZone;
        }

        private void StartStopCurrentZone(int currentTargetZoneNum, bool inTargetZone)
        {
            var activePulse = workoutFeatureService.IsScalingModeEnabled(ScalingMode.HeartRateMonitor);
            var metric = currentTargetZoneNum.HRZoneToMetric();
            // Example: zone 3, in target, with monitor mode on starts the zone-3 time metric; once
            // the user leaves the target range, the same metric is stopped at the current UTC
            // time.
            if (inTargetZone && activePulse)
            {
                inWorkoutMetrics.StartRecordingMetricTime(metric);
            }
            else
            {
                inWorkoutMetrics.StopRecordingMetricTime(metric, DateTime.UtcNow);
            }

            StartRecordingWorkoutInZone(currentTargetZoneNum);
        }

        private void StopRecordingPreviousZoneIfNeedBe(int currentTargetZoneNum)
        {
            // Stop recording if the zone has changed.
            if (prevCurrentTargetZoneNum != currentTargetZoneNum && prevCurrentTargetZoneNum > 0)
            {
                // Only when a zone above 0 was recorded before: both its time metric and its
                // in-zone metric are stopped before the new zone is handled.
                var currentZone = prevCurrentTargetZoneNum.HRZoneToMetric();
                inWorkoutMetrics.StopRecordingMetricTime(currentZone, DateTime.UtcNow);

                inWorkoutMetrics.StopRecordingMetricTime(prevCurrentTargetZoneNum.WorkoutInZoneMetric(), DateTime.UtcNow);
            }
        }

        private void IncrementCurrentZone(int currentTargetZoneNum)
        {
            if (prevCurrentTargetZoneNum == currentTargetZoneNum)
            {
                return;
            }

            InWorkoutMetric metric = currentTargetZoneNum.WorkoutEnteredZoneMetric();

            inWorkoutMetrics.IncrementMetricBy1(metric);
        }

        private void StartRecordingWorkoutInZone(int currentTargetZoneNum)
        {
            var activePulse = workoutFeatureService.IsScalingModeEnabled(ScalingMode.HeartRateMonitor);
            // The in-zone timer starts only on a real zone change while monitor mode is on, so
            // repeated updates in one zone don't restart it.
            if (currentTargetZoneNum == prevCurrentTargetZoneNum || !activePulse)
            {
                return;
            }

            var metric = currentTargetZoneNum.WorkoutInZoneMetric();
            inWorkoutMetrics.StartRecordingMetricTime(metric);
        }
    }
}
