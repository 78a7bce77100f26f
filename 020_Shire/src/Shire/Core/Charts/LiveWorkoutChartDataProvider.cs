/*
 * Keeps a historical stat chart in step with live workout video by reading its captions. When
 * CombinedAudioVideoPlayer exists, the constructor hooks its caption event. Each caption that
 * clears a 750 ms throttle is split into lines, and the last line is parsed into workout control
 * values. While the workout is in progress, its elapsed seconds become the chart's latest key
 * before UpdateRawData runs. Dispose unhooks the event before the base cleanup.
 */
using System;
using System.Linq;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using Shire.Core.Charts;
using Shire.Core.FitPro.Console;
using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.Util;
using Console = Shire.Core.FitPro.Console.FenreVioProConsole;
using Shire.Core.Services;

namespace Shire.Core.Charts
{
    public class LiveWorkoutChartDataProvider : HistoricalStatChartDataProvider
    {
        private const int UpdateThreashold = 750;

        private readonly ICaptionParser captionParser;

        private int lastTimeStampFromCaptions;
        private DateTime lastCaptionUpdate;

        public LiveWorkoutChartDataProvider(Console console, Workout workout, MetricType metric, MetricStatList source,
            DataType desiredData, Shire.Core.Charts.ChartMetricConfiguration.MetricType chartType,
            ICaptionParser captionParser, MaxTailingRangeType tailingType = MaxTailingRangeType.Key, double? maxTrailingValue = null, MetricType metricKey = MetricType.TimeSeconds)
            : base(console, workout, metric, source, desiredData, chartType)
        {
            this.captionParser = captionParser;
            // Tick zero makes the first caption always clear the throttle.
            lastCaptionUpdate = new DateTime(0);

            if (CombinedAudioVideoPlayer != null)
            {
                // Removing before adding keeps a single subscription even if the handler was
                // already attached.
                CombinedAudioVideoPlayer.OnNewCaptionString -= HandleNewCaptionString;
                CombinedAudioVideoPlayer.OnNewCaptionString += HandleNewCaptionString;
            }

            preserveDataPoint = false;
            metricStateSub?.Dispose();
        }

        public override void Dispose()
        {
            if (CombinedAudioVideoPlayer != null)
            {
                CombinedAudioVideoPlayer.OnNewCaptionString -= HandleNewCaptionString;
            }

            base.Dispose();
        }

        protected override double GetLatestKeyForType(MetricType keyType)
        {
            // Ignores keyType: the key is always the last in-workout second read from a caption,
            // and 0 until one arrives.
            return lastTimeStampFromCaptions;
        }

        private void HandleNewCaptionString(object sender, string caption)
        {
            var nowTime = DateTime.UtcNow;
            if (String.IsNullOrEmpty(caption))
                return;

            // Example: last update at 10.0 s and a caption at 10.5 s gives 500 ms, under 750, so
            // the caption is dropped. lastCaptionUpdate moves only after a successful update, so
            // skipped or rejected captions never extend the wait.
            if ((nowTime - lastCaptionUpdate).TotalMilliseconds < UpdateThreashold)
                return;

            LiveWorkoutControlValues values;

            // Only ArgumentException is caught and logged; any other exception from splitting or
            // parsing reaches the event raiser.
            try
            {
                // If every line is empty, the caption is skipped.
                var captions = caption.Split(new[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                if (captions.Length == 0)
                    return;

                values = captionParser?.GetWorkoutControlValues(captions.Last());
            }
            catch (ArgumentException ex)
            {
                Log.Error("Workout", "Error handling new caption string for chart update: " + ex.Message);
                return;
            }

            if (values == null || values.WorkoutState != LiveWorkoutState.InWorkout)
                return;

            lastTimeStampFromCaptions = (int) values.CurrentSeconds;
            UpdateRawData();

            lastCaptionUpdate = nowTime;
        }
    }
}
