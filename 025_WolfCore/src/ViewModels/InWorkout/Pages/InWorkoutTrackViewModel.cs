/*
 * Turns console metric changes into a running-track animation. Distance changes, sampled every 500
 * ms, become a lap count and a fraction of the current lap, and an easing interpolator animates
 * that fraction into DrawnPercent. Time changes produce the time spent in the current lap. The two
 * streams share state: when UpdateLapCount sees the lap number rise, it stores lastTick, the last
 * time UpdateLapTime saw, as the start of the new lap. The constructor starts both subscriptions,
 * and Dispose stops them and the interpolator.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Collections;
using fenreVio.Mathematics.Interpolation;
using Shire.Core.Util;
using MvvmCross.FieldBinding;
using Shire.Core.FitPro.Console;
using Wolf.Core.Models;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer.Metrics;
using Wolf.Core.Resources;
using Shire.Core.Util.Extensions;
using UnitConversion;
using System.Reactive.Linq;
using Pelrenia.Core.Util;
namespace Wolf.Core.ViewModels.InWorkout.Pages
{
    /// <summary>
    /// View Model for InWorkout Track Page
    /// </summary>
    public class InWorkoutTrackViewModel : InWorkoutPageViewModel
    {
        /// <summary>
        /// One lap is 400 in metric mode and a quarter mile otherwise, and GetDistance puts
        /// distance in the matching unit.
        /// </summary>
        const double MetersInTrack = 400;
        const double MilesInTrack = .25;
        /// <summary>
        /// Also serves as the near-zero target when the drawn track resets for a new lap.
        /// </summary>
        const double AnimationTolerance = .0001;
        const double InterpolationMs = 33;
        const double DistanceSamplingMs = 500;

        IDisposable distanceChanged;
        IDisposable lapTimeChanged;
        int previousLap = 1;
        double previousCompletedPercent = 0;
        double previousDrawnPercent = 0;
        double lastLapFinishedSeconds = 0;
        double lastTick = 0;

        public ValueInterpolator<double> TrackInterpolator { get; set; }

        public INC<double> DrawnPercent = new NC<double> (0);

        public INC<double> DrawnMeters = new NC<double> (0);

        public INC<string> LapTimeText = new NC<string> ("00:00:00");

        public INC<string> LapCountText = new NC<string> ("1");

        public INC<string> LapDistanceValueText = new NC<string> (string.Empty);

        public INC<string> LapDistanceLabelText = new NC<string> (AppStrings.track_length.ToUpper ());

        public InWorkoutTrackViewModel(ILocalSettings localSettings) : base(localSettings)
        {
            LapDistanceValueText.Value = (localSettings.IsMetric 
                ? $"{MetersInTrack} {AppStrings.meters_label_full}" 
                : AppStrings.quarter_mile).ToUpper();

            SetupDistanceAndTimeSubscriptions();
        }


        protected void SetupDistanceAndTimeSubscriptions()
        {
            // Sample passes on only the latest distance change in each 500 ms window, and taking
            // the larger of Old and Current keeps a smaller reading within one change from pulling
            // the track back.
            distanceChanged = localSettings.Console.WhenMetricChanged.Where (x => x.Metric == MetricChange.MetricType.Distance)
                .Sample (TimeSpan.FromMilliseconds (DistanceSamplingMs), intervalScheduler)
                .SubscribeAsyncWithErrorLogging (x => SetMeters (Math.Max (x.Old, x.Current)));
            

            lapTimeChanged = localSettings.Console.WhenMetricChanged.Where (x => x.Metric == MetricChange.MetricType.Time)
                .SubscribeWithErrorLogging (x => UpdateLapTime (x.Current));
           
        }

        void UpdateLapTime (double currentTime)
        {
            const int min = 0;

            // A negative time is clamped to zero.
            double theoreticalLapTime = currentTime > min ? currentTime : min;

            lastTick = theoreticalLapTime;
            // Lap time is the total time minus the time when the last lap ended; for example, 130
            // s minus 95 s gives "00:00:35" in the "c" format.
            LapTimeText.Value = TimeSpan.FromSeconds (theoreticalLapTime - lastLapFinishedSeconds).ToString ("c");
        }

        void UpdateLapCount (double meters)
        {
            const int min = 1;

            int theoreticalLapCount = min;
            if (meters > 0)
            {
                var distance = GetDistance (meters);
                var lapLength = localSettings.IsMetric ? MetersInTrack : MilesInTrack;
                // The count starts at one; for example, 850 m in metric mode gives floor(850 /
                // 400) + 1 = 3.
                theoreticalLapCount = (int)Math.Floor (distance / lapLength) + 1;
                if (theoreticalLapCount > previousLap)
                {
                    // The lap start only moves when the count rises, so the lap clock restarts
                    // once per lap.
                    lastLapFinishedSeconds = lastTick;
                    previousLap = theoreticalLapCount;
                }
            }
            LapCountText.Value = theoreticalLapCount.ToString();
        }

        async Task SetMeters (double meters)
        {   
            var percentOfTrackToDraw = GetPercentOfTrackToDraw (meters);

            UpdateLapCount (meters);

            if (TrackInterpolator == null)
            {
                SetUpTrackInterpolator (percentOfTrackToDraw);
            }
            else
            {
                //Skip interpolation for wraparound and set instantly to zero.
                if (percentOfTrackToDraw < previousDrawnPercent)
                {
                    TrackInterpolator.SetValue = AnimationTolerance;
                    await Task.Delay (50);
                }

                previousDrawnPercent = percentOfTrackToDraw;
                TrackInterpolator.SetValue = percentOfTrackToDraw;
            }
        }

        void SetUpTrackInterpolator (double percent)
        {
            DrawnPercent.Value = percent;

            TrackInterpolator = new EasingDoubleInterpolator(TimeSpan.FromMilliseconds (InterpolationMs),
                20, InterpolatorMode.Hyperbolic, AnimationTolerance, percent);
            
            TrackInterpolator.InterpolatedValueChanged += HandleTrackInterpolatorChanged;
            TrackInterpolator.Start ();
        }

        double GetPercentOfTrackToDraw (double meters)
        {
            var percentComplete = GetPercentOfLapComplete (meters);
            bool newLap = percentComplete < previousCompletedPercent;
            previousCompletedPercent = percentComplete;
            // At a lap boundary the track is first drawn full. For example, 390 m gives 0.975,
            // then 410 m gives 0.025, which is below 0.975 and so returns 1. The next reading,
            // such as 0.125, is below the drawn 1 and triggers the reset in SetMeters.
            return newLap ? 1 : percentComplete;
        }

        double GetPercentOfLapComplete (double meters)
        {
            var mters = GetDistance (meters);

            if (mters <= 0)
                return 0;

            var lapLength = localSettings.IsMetric ? MetersInTrack : MilesInTrack;
            // For example, 0.6 miles in imperial mode gives 0.6 % 0.25 = 0.1, and 0.1 / 0.25 = 0.4
            // of the lap.
            return (mters % lapLength) / lapLength;
        }

        double GetDistance (double meters)
        {
            return localSettings.IsMetric ? meters : UnitUtil.EnsureMiles (DistanceUnit.Meters, meters, 3);
        }

        void HandleTrackInterpolatorChanged (object sender, double newValue)
        {
            try
            {
                if (TrackInterpolator != null)
                {
                    // The interpolator is paused while DrawnPercent is written and started again
                    // afterwards.
                    TrackInterpolator.Paused = true;
                    DrawnPercent.Value = newValue * 1.01;
                    TrackInterpolator.Paused = false;
                }
            }
            catch (System.NullReferenceException) //Possible just happening on unsubscribe.
            {
            }
        }

        public override void Dispose ()
        {
            distanceChanged?.Dispose();
            distanceChanged = null;
            lapTimeChanged?.Dispose();
            lapTimeChanged = null;
            // The interpolator is stopped before its reference is dropped, so it no longer raises
            // the changed event.
            TrackInterpolator?.Stop();
            TrackInterpolator = null;
            base.Dispose ();
        }
    }
}
