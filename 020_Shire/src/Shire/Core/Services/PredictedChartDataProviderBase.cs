/*
 * Keeps a chart's data trimmed by dropping entries before the latest key value, refreshing
 * whenever its trigger fires. The constructor picks the trigger: video playback seconds when the
 * base reports a video with a player, otherwise changes to the key metric while the console is
 * running. An optional second metric adds another trigger for the same refresh. Dispose releases
 * both triggers and empties the data.
 */
using System;
using System.Threading.Tasks;
using System.Reactive.Linq;
using fenreVio.Api.DataObjects;
using Shire.Core.Charts;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Util;
using Pelrenia.Core.Console;

namespace Shire.Core.Services
{
    public abstract class PredictedChartDataProviderBase : ChartDataProvider
    {
        #region Properties

        public override ChartDataCollection ProviderData { get; protected set; } = new ChartDataCollection();

        #endregion

        #region Instance Variables

        private readonly IDisposable metricStateSub;
        private readonly IDisposable metricSub;
        /// <summary>
        /// Kept for derived classes, which build their data from it.
        /// </summary>
        protected readonly Workout workout;

        #endregion

        #region Constructor

        protected PredictedChartDataProviderBase(FenreVioProConsole console, Workout workout,
                                                 ChartMetricConfiguration.MetricType chartType,
                                                 MetricChange.MetricType metricKey,
                                                 MetricChange.MetricType? dataPointMetric = null) : base(console, workout, null,
                                                                                                         chartType,
                                                                                                         metricKey)
        {
            this.workout = workout;
            // IsVideo, CombinedAudioVideoPlayer and KeyMetric come from the base class, whose
            // constructor has already run.
            metricStateSub = IsVideo && CombinedAudioVideoPlayer != null
                ? CreateVideoSecondsSub(_ => UpdateData())
                : CreateMetricSub(KeyMetric);

            if (dataPointMetric != null)
            {
                // A second metric only adds another trigger; the trimming still uses the key
                // metric.
                metricSub = CreateMetricSub(dataPointMetric.Value);
            }
        }

        private IDisposable CreateMetricSub(MetricChange.MetricType metricType)
        {
            // Updates fire only in the Running state; changes during warm-up, pause override or
            // cool-down are ignored.
            return console.WhenMetricChanged
                          .Where(x => x.Metric == metricType &&
                                      console.LatestBasicInfo.CurrentState == ConsoleState.Running)
                          .Subscribe(_ => UpdateData());
        }

        #endregion

        #region Methods

        /// <summary>
        /// Loads data that needs an asynchronous source; the data of most providers is built in
        /// their constructor.
        /// </summary>
        public virtual Task InitAsync() => Task.CompletedTask;

        /// <summary>
        /// Derived classes can override this to add points; the base step drops data whose key lies
        /// before the latest reading of the key metric.
        /// </summary>
        protected virtual void UpdateData()
        {
            var keyMetric = GetLatestKeyForType(KeyMetric);

            ProviderData.RemoveDataBeforeKey(keyMetric);
        }

        #endregion

        #region IDisposable

        public override void Dispose()
        {
            base.Dispose();

            metricStateSub?.Dispose();
            metricSub?.Dispose();

            ProviderData?.Clear();
            // ProviderData is null after this, so no update may run once the provider is disposed.
            ProviderData = null;
        }

        #endregion
    }
}
