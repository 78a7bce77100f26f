/*
 * Base for chart providers that pair a key metric (time, grade or distance) with plotted values
 * from a FenreVio console, or with the video position in video workouts. The constructor checks
 * the key metric, keeps the console and a source list of (key, value) tuples, and seeds the
 * abstract ProviderData with a first point. Derived classes then read the current key through
 * GetLatestKeyForType and can follow playback through the video-seconds subscription. Dispose
 * empties the source list.
 */
using System;
using System.Collections.Generic;
using fenreVio.Api.DataObjects;
using Shire.Core.FitPro.Console;
using Shire.Core.Util;
using Shire.Core.Charts;
using Shire.Core.FitPro.Equipment.DataObjects;
using fenreVio.Video;
using MathNet.Numerics;
using MoreLinq;
using MvvmCross.Platform;
using Shire.Core.Extensions;
using static Shire.Core.FitPro.Console.MetricChange;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks.Dataflow;
using Shire.Core.Util.Units;
using Pelrenia.Core.Console;
using Shire.Core.Hollywood;

namespace Shire.Core.Services
{
    public abstract class ChartDataProvider : IDisposable
    {
        protected readonly FenreVioProConsole console;
        protected List<Tuple<double, double>> source;

        protected readonly MetricType KeyMetric;

        /// <summary>
        /// The base constructor calls Add on this, so a derived class must set it with a property
        /// initializer, which runs before the base constructor; otherwise that Add would meet null.
        /// </summary>
        public abstract ChartDataCollection ProviderData { get; protected set; }

        private ICombinedAudioVideoPlayer _combinedAudioVideoPlayer;
        /// <summary>
        /// Resolved lazily from the IVideoService; if resolution fails it stays null and is tried
        /// again on the next read.
        /// </summary>
        protected ICombinedAudioVideoPlayer CombinedAudioVideoPlayer
        {
            get
            {
                IVideoService videoService;
                if (_combinedAudioVideoPlayer == null)
                {
                    if (Mvx.TryResolve<IVideoService>(out videoService))
                    {
                        _combinedAudioVideoPlayer = videoService.PreBufferedVideoPlayer;
                    }
                }
                return _combinedAudioVideoPlayer;
            }
        }

        protected bool IsVideo { get; }

        public ChartMetricConfiguration.MetricType MetricType { get; set; }

        protected ChartDataProvider(FenreVioProConsole console, Workout workout, List<Tuple<double,double>> source, ChartMetricConfiguration.MetricType chartType, MetricType metricKey = MetricChange.MetricType.TimeSeconds)
        {
            IsVideo = workout.IsVideoWorkout();

            MetricType = chartType;

            switch (metricKey)
            {
                case MetricChange.MetricType.TimeSeconds:
                case MetricChange.MetricType.Grade:
                case MetricChange.MetricType.DistanceMeters:
                {
                    KeyMetric = metricKey;
                    break;
                }
                default:
                    throw new ArgumentException("Unsupported key metric type");
            }

            this.console = console;
            this.source = source;

            // Seeds the chart with the first source point, e.g. a source starting with (5, 12)
            // gives (5, 12); a null or empty source gives (0, 0).
            var first = source?.FirstOrDefault();
            ProviderData.Add(new Tuple<double, double>(first?.Item1 ?? 0, first?.Item2 ?? 0));
        }

        /// <summary>
        /// Returns null when no player or position stream is available; positions pass through only
        /// while the console reports Running.
        /// </summary>
        protected IDisposable CreateVideoSecondsSub(Action<double> onSecondsChanged)
        {
            return CombinedAudioVideoPlayer
                ?.WhenVideoPositionSecondsChanged
                ?.Where(_ => console?.LatestBasicInfo != null && console.LatestBasicInfo.CurrentState == ConsoleState.Running)
                .Subscribe(onSecondsChanged);
        }

        public virtual void Dispose()
        {
            // The list comes from the caller, so clearing it also empties the caller's reference
            // to the same list.
            source?.Clear();
            source = null;
        }

        protected double GetLatestKeyForType(MetricType keyType)
        {
            // In video workouts the video position is the key, whatever keyType asks for.
            if (IsVideo && CombinedAudioVideoPlayer != null)
            {
                return CombinedAudioVideoPlayer.LastVideoPositionSeconds;
            }

            switch (keyType)
            {
                case MetricChange.MetricType.TimeSeconds:
                    return console.LatestBasicInfo.TimeSeconds;
                case MetricChange.MetricType.DistanceMeters:
                    return console.LatestBasicInfo.DistanceMeters;
                case MetricChange.MetricType.Calories:
                    return console.LatestBasicInfo.Calories;
                default:
                    throw new ArgumentException("Unsupported key metric");
            }
        }
    }
}
