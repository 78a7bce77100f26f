/*
 * Keeps the data for an in-workout heart-rate line chart: a rolling collection of recent HR
 * samples, a moving visible time window, the user's HR zones and a max heart rate that only rises.
 * The constructor seeds the window to 0–180 and subscribes to max-HR changes. OnViewShown then
 * loads the user's zones and sets a floor just below zone 1, refills the sample collection from
 * the existing heart-rate provider, and subscribes to new chart data and to video position
 * changes. Each sample is clamped to the floor and appended, and samples more than 90 before it
 * are dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Collections;
using fenreVio.Logger;
using fenreVio.Video;
using MvvmCross.FieldBinding;
using Shire.Core.Charts;
using Shire.Core.Hollywood;
using Shire.Core.Services;
using Shire.Core.Services.Playback.ChangeLevel;
using Shire.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.Controls;
using Wolf.Core.Models;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Services.Charts;
using Wolf.Core.Util;

namespace Wolf.Core.ViewModels.InWorkout.HRZones
{
    public class HRZoneLineChartViewModel : HRZoneUpdatingBaseViewModel
    {
        /// <summary>
        /// TrailingHRTime sets how far back samples are kept and how far past the current position
        /// the window ends; LeadingHRTime sets how far before the position it starts.
        /// </summary>
        protected const int TrailingHRTime = 90;
        protected const int LeadingHRTime = 90;
        private readonly IFenrevioApiService api;
        private readonly IVideoService videoService;

        private IDisposable hrUpdatedSub, timeUpdatedSub, maxHeartRateChangedSub;
        private IDisposable chartSub;

        public InWorkoutChartDataProvider ChartData
        {
            get { return workoutSettings?.WorkoutContainer?.ChartData; }
        }

        /// <summary>
        /// Floor applied to every plotted sample; it stays 0 until zones load, then becomes zone
        /// 1's MinBpm minus one, so with a zone 1 minimum of 100 a reading of 60 is plotted as 99.
        /// </summary>
        protected int minimumZ1Bpm = 0;

        /// <summary>
        /// Falls back to 5 when the service or its zone count is null.
        /// </summary>
        public int NumberOfZones => HrTrainingService?.ZoneCount ?? 5;

        public readonly INC<bool> ViewModelInitialized = new NC<bool>();
        public readonly INC<Tuple<double, double>> HRCurrent = new NC<Tuple<double, double>>();
        public readonly INC<int> ChartMinTime = new NC<int>();
        public readonly INC<int> ChartMaxTime = new NC<int>();
        public readonly INC<int> MaxHeartRate = new NC<int>();

        /// <summary>
        /// Empty until OnViewShown loads the zones, which are then sorted by MinBpm ascending.
        /// </summary>
        public IReadOnlyList<UserHeartRateZone> UserHRZones = new List<UserHeartRateZone>();
        
        public ChartDataCollection HRCurrentMetric { get; set; }
        
        public ChartMetricModel HRPredictedMetricModel { get; private set; }

        public HRZoneLineChartViewModel(
            ILocalSettings settings,
            IFenrevioApiService api,
            IHRTrainingService hrTrainingService,
            IWorkoutFeatureService workoutFeatureService,
            IVideoService videoService,
            IHRZoneUpdatingAnalyticsService hrZoneUpdatingAnalyticsService,
            IHeartRateService heartRateService
            ) : base(settings, hrTrainingService, workoutFeatureService, hrZoneUpdatingAnalyticsService)
        {
            try
            {
                this.api = api;
                this.videoService = videoService;

                MaxHeartRate.Value = heartRateService.HeartRate.MaxHeartRate;
                
                // Only larger values are taken, so the field keeps the highest max heart rate
                // reported.
                this.maxHeartRateChangedSub = heartRateService.HeartRate.MaxHeartRateChanged.Subscribe(x =>
                {
                    if (x > MaxHeartRate.Value)
                    {
                        MaxHeartRate.Value = x;
                    }
                });

                this.HRCurrent.Value = new Tuple<double, double>(0, 0);
                this.ChartMinTime.Value = 0;
                this.ChartMaxTime.Value = 2 * TrailingHRTime; //180
            }
            finally
            {
                this.RegisterChangeHandlers();
            }
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            // A failure here, including the lack of a zone numbered 1, which makes First throw, is
            // only logged, and the chart setup below still runs.
            try
            {
                var me = await User.GetMe(api, true, false);
                var settings = await me.GetHeartRateSettings(api, true);
                settings?.Zones?.Sort((x, y) => x.MinBpm.CompareTo(y.MinBpm));

                UserHRZones = settings.Zones;

                this.minimumZ1Bpm = UserHRZones.First(z => z.ZoneNumber == 1).MinBpm - 1;
            }
            catch (Exception e)
            {
                Log.Error("HRZoneLineChartViewModel",
                    "ERROR getting user HR settings: " + e.Message, null);
            }

            // A reused collection is cleared so showing the view again does not duplicate the
            // history.
            if (this.HRCurrentMetric == null)
            {
                this.HRCurrentMetric = new ChartDataCollection();
            }
            else
            {
                this.HRCurrentMetric.Clear();
            }

            // History is loaded before the live subscription is made.
            HistoricDataIntoCurrent();

            //pull in the previous 90 seconds of the chart.
            //bind to the next 90 seconds of the chart
            if (ChartData != null)
            {
                // Without a HeartRate metric no live subscription is made and
                // HRPredictedMetricModel keeps its previous value.
                var hrIndex = Array.FindIndex(ChartData.CurrentMetrics,
                    metric => metric?.DataConfig.Metric == ChartMetricConfiguration.MetricType.HeartRate);

                if (hrIndex > -1)
                {
                    RegisterCurrentValue(HRCurrent, ChartData.CurrentMetrics[hrIndex]);
                    //give the predicted hr chart data where we are anyway
                    HRPredictedMetricModel = ChartData.HRWidgetPredictedModel;
                }
            }

            // The earlier subscription is disposed so repeated showings do not stack handlers;
            // with no pre-buffered player the field stays null and the window keeps its last
            // range.
            timeUpdatedSub?.Dispose();
            timeUpdatedSub = videoService.PreBufferedVideoPlayer?.WhenVideoPositionSecondsChanged.Subscribe(OnTimeChanged);
            
            ViewModelInitialized.Value = true;
        }

        /// <summary>
        /// Replaces any earlier chart subscription; each event from the model's chart data pushes
        /// the provider's newest point into HRCurrentMetric.
        /// </summary>
        protected void RegisterCurrentValue(INC<Tuple<double, double>> current,
            ChartMetricModel model)
        {
            this.chartSub?.Dispose();
            this.chartSub = model.ChartData.ObservableEvent().Subscribe(e =>
            {
                IncomingHrData(model);
            });
        }

        private void IncomingHrData(ChartMetricModel model)
        {
            // Binned historical providers supply their last normalized point, others their last
            // raw point; a null point is skipped by AddToCurrentMetric.
            if (
                model.DataProvider is HistoricalStatChartDataProvider historicalStatChartDataProvider
                && historicalStatChartDataProvider.IsDataBinned
                )
            {
                this.AddToCurrentMetric(historicalStatChartDataProvider.NormalizedData?.LastOrDefault());
            }
            else
            {
                this.AddToCurrentMetric(model?.DataProvider?.ProviderData?.LastOrDefault());
            }
        }

        private void AddToCurrentMetric(Tuple<double, double> value)
        {
            try
            {
                if (value == null) return;
                var key = value.Item1;
                var val = value.Item2;
                val = Math.Max(val, this.minimumZ1Bpm);

                this.HRCurrentMetric.Add(new Tuple<double, double>(key, val));

                //clear out any values that are more outdated than what we want to show:
                var timeOfXminAgo = key - TrailingHRTime;
                this.HRCurrentMetric.RemoveDataBeforeKey(timeOfXminAgo);
            }
            catch (Exception e)
            {
                //this is just so that the chart will continue to function when bad (exception causing) HR and distance data comes in
                Log.Error("HRZoneLineChartViewModel",
                    "Exception when adding HR data to current metric", e);
            }
        }

        /// <summary>
        /// A position of 200.7 truncates to 200, giving a window of 110 to 290, the same 180 width
        /// the constructor starts with.
        /// </summary>
        protected void OnTimeChanged(double current)
        {
            this.ChartMinTime.Value = (int) current - LeadingHRTime;
            this.ChartMaxTime.Value = (int) current + TrailingHRTime;
        }

        /// <summary>
        /// Replays every normalized point through AddToCurrentMetric so the same clamping and
        /// trimming apply; since trimming is relative to each added point, only points within 90 of
        /// the last one remain, and non-historical providers add nothing.
        /// </summary>
        private void HistoricDataIntoCurrent()
        {
            if (this.ChartData == null) return;
            // need to determine what the chart data actually is and initialize that
            HistoricalStatChartDataProvider hrProvider = null;

            //current is data we want to move into the bound data
            var currentIndex = Array.FindIndex(this.ChartData.CurrentMetrics,
                x => x?.DataConfig.Metric == ChartMetricConfiguration.MetricType.HeartRate);

            if (currentIndex > -1)
            {
                hrProvider =
                    this.ChartData.CurrentMetrics[currentIndex].DataProvider as HistoricalStatChartDataProvider;
            }

            // Adding Stats Data to current Metric Chart
            if (hrProvider != null)
            {
                for (var i = 0; i < hrProvider.NormalizedData.Count; i++)
                {
                    AddToCurrentMetric(hrProvider.NormalizedData[i]);
                }
            }
        }

        /// <summary>
        /// Fields are nulled after disposal so a second Dispose call skips them.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            this.hrUpdatedSub?.Dispose();
            this.hrUpdatedSub = null;

            this.chartSub?.Dispose();
            this.chartSub = null;

            this.timeUpdatedSub?.Dispose();
            this.timeUpdatedSub = null;

            this.maxHeartRateChangedSub?.Dispose();
            this.maxHeartRateChangedSub = null;

            this.UnregisterChangeHandlers();
        }

        /// <summary>
        /// This chart takes nothing from zone updates, so it returns an already completed task.
        /// </summary>
        protected override Task OnHRDataUpdated(HRZoneUpdate zoneUpdate)
        {
            return Task.FromResult(true);
        }
    }
}
