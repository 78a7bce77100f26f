/*
 * Times how long the workout spends inside its current heart-rate target zone through the
 * in-workout metrics manager. UpdateHRZoneMetrics acts only when the zone number, the in-zone flag
 * or the raw-BPM scaling mode changed since the last recorded call. It stops the previous zone's
 * timer if the zone moved, then starts the current zone's timer when inside it with scaling on and
 * stops it otherwise. Finally it stores the new values for the next comparison.
 */
using System;
using fenreVio.Api.Gateway.DataObjects;
using Shire.Core.Services;

namespace Wolf.Core.ViewModels.InWorkout.HRZones
{
    public class HRZoneUpdatingBaseViewModelMetrics
    {
        private readonly Shire.Core.Source.Api.FenreVio.Gateway.DataObjects.IInWorkoutMetricsManager inWorkoutMetrics;
        private readonly Shire.Core.Services.IWorkoutFeatureService workoutFeatureService;

        /// <summary>
        /// These start as 0 and false, so a first call with zone 0, out of zone and scaling off
        /// records nothing.
        /// </summary>
        private int prevCurrentTargetZoneNum;
        private bool prevInTargetZone;
        private bool prevActivePulse;

        public HRZoneUpdatingBaseViewModelMetrics(IWorkoutFeatureService workoutFeatureService,
            Shire.Core.Source.Api.FenreVio.Gateway.DataObjects.IInWorkoutMetricsManager inWorkoutMetrics)
        {
            this.workoutFeatureService = workoutFeatureService;
            this.inWorkoutMetrics = inWorkoutMetrics;
        }

        public void UpdateHRZoneMetrics(int currentTargetZoneNum, bool inTargetZone)
        {
            // With a null manager every call returns here, and the previous values are never
            // stored.
            if (inWorkoutMetrics == null || DidNothingChangeToRecordMetrics(currentTargetZoneNum, inTargetZone))
            {
                return;
            }

            StopRecordingPreviousZoneIfNeedBe(currentTargetZoneNum);

            StartStopCurrentZone(currentTargetZoneNum, inTargetZone);

            SaveCurrentValues(currentTargetZoneNum, inTargetZone);
        }
        
        private void SaveCurrentValues(int currentTargetZoneNum, bool inTargetZone)
        {
            prevCurrentTargetZoneNum = currentTargetZoneNum;
            prevInTargetZone = inTargetZone;
            // Stores the scaling flag as read now, so a later toggle of raw-BPM scaling alone
            // counts as a change.
            prevActivePulse = workoutFeatureService.IsScalingModeEnabled(ScalingMode.RawBpn);
        }

        private bool DidNothingChangeToRecordMetrics(int currentTargetZoneNum, bool inTargetZone)
        {
            var currentActivePulse = workoutFeatureService.IsScalingModeEnabled(ScalingMode.RawBpn);
            return prevActivePulse == currentActivePulse &&
                   prevCurrentTargetZoneNum == currentTargetZoneNum &&
                   prevInTargetZone == inTargetZone;
        }

        private void StartStopCurrentZone(int currentTargetZoneNum, bool inTargetZone)
        {
            var currentActivePulse = workoutFeatureService.IsScalingModeEnabled(ScalingMode.RawBpn);
            var inWorkoutMetric = currentTargetZoneNum.HRZoneToMetric();
            // Timing runs only while the BPM is in the target zone and raw-BPM scaling is on;
            // leaving the zone or turning scaling off stops the same zone's timer.
            if (inTargetZone && currentActivePulse)
                inWorkoutMetrics.StartRecordingMetricTime(inWorkoutMetric);
            else
                inWorkoutMetrics.StopRecordingMetricTime(inWorkoutMetric, DateTime.UtcNow);
        }

        private void StopRecordingPreviousZoneIfNeedBe(int currentTargetZoneNum)
        {
            // Zone 0, the initial value, has no timer to stop. For example, moving from zone 2 to
            // zone 4 stops HeartZone2TimeSeconds before zone 4's timer is started or stopped.
            if (prevCurrentTargetZoneNum != currentTargetZoneNum && prevCurrentTargetZoneNum > 0)
            {
                var prevIWMetric = prevCurrentTargetZoneNum.HRZoneToMetric();
                inWorkoutMetrics.StopRecordingMetricTime(prevIWMetric, DateTime.UtcNow);
            }
        }
    }
}
