/*
 * Holds workout preferences that are persisted in the blob cache. CreateAsync loads them through
 * InitializeAsync, and each setter writes its value back with Flush. WarmUpSeconds, ShowSliders
 * and VideoQuality flush only when the value changes; the widget preferences and
 * HideHrWidgetUntilHrm flush on every set. When nothing is stored, widget preferences fall back to
 * Leaderboard and HRTarget. The other properties, including the current workout container, live
 * only in memory, and ClearAndDisposeWorkoutContainer disposes and drops that container.
 */
using System;
using System.Reactive;
using System.Threading.Tasks;
using Pelrenia.Core.Console;
using Shire.Core.Services;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.ViewModels.InWorkout.Widgets;
using fenreVio.Api.Util;
using fenreVio.Logger;
using fenreVio.Video;

namespace Wolf.Core.Services
{
    public class WorkoutSettings : IWorkoutSettings, IDisposable
    {
        private readonly IBlobCacheService cacheService;
        /// <summary>
        /// Video quality is stored under this fixed key rather than a field name, so changing the
        /// text loses the stored quality.
        /// </summary>
        private const string VideoQualityValueName = "newVideoQuality";
        /// <summary>
        /// 180 seconds is a three-minute warm-up.
        /// </summary>
        private const int DefaultWarmUpTimeSeconds = 180;

        /// <summary>
        /// Not cached, so it resets to ExternalAuto with each instance.
        /// </summary>
        public VideoQuality OptimizedVideoQuality { get; set; } = VideoQuality.ExternalAuto;

        /// <summary>
        /// These initial values hold only until InitializeAsync overwrites them, or for good when
        /// the public constructor is used alone.
        /// </summary>
        int _warmUpSeconds = DefaultWarmUpTimeSeconds;
        bool? _showSliders;
        VideoQuality _videoQuality = VideoQuality.Mid;
        WidgetType? _preferredRightWorkoutWidget;
        WidgetType? _preferredLeftWorkoutWidget;
        bool _hideHrWidgetUntilHrm = false;

        /// <summary>
        /// The public constructor reads nothing from the cache; only CreateAsync loads stored
        /// values.
        /// </summary>
        public WorkoutSettings(IBlobCacheService cacheService)
        {
            this.cacheService = cacheService;
        }
        private async Task<IWorkoutSettings> InitializeAsync()
        {
            _warmUpSeconds = await cacheService.GetFromCache(nameof(_warmUpSeconds), defaultValue: DefaultWarmUpTimeSeconds);
            _showSliders = await cacheService.GetFromCache<bool?>(nameof(_showSliders));
            _videoQuality = await cacheService.GetFromCache(VideoQualityValueName, defaultValue: VideoQuality.Mid);
            _preferredRightWorkoutWidget = await cacheService.GetFromCache<WidgetType?>(nameof(_preferredRightWorkoutWidget));
            _preferredLeftWorkoutWidget = await cacheService.GetFromCache<WidgetType?>(nameof(_preferredLeftWorkoutWidget));
            _hideHrWidgetUntilHrm = await cacheService.GetFromCache(nameof(_hideHrWidgetUntilHrm), defaultValue: true);

            return this;
        }
        public static Task<IWorkoutSettings> CreateAsync(IBlobCacheService cacheService)
        {
            var ret = new WorkoutSettings(cacheService);
            return ret.InitializeAsync();
        }

        public string ProgramIdOfWorkout { get; set; }

        public int WarmUpSeconds
        {
            get { return _warmUpSeconds; }
            set
            {
                if(value != this.WarmUpSeconds)
                {
                    _warmUpSeconds = value;
                    cacheService.Flush(_warmUpSeconds, nameof(_warmUpSeconds));
                }
            }
        }

        public bool ShowSliders
        {
            // An unset value reads as false.
            get { return _showSliders.GetValueOrDefault(); }
            set
            {
                // Comparing a bool? with a bool means null differs from false, so the first set to
                // false is still stored.
                if (_showSliders != value)
                {
                    _showSliders = value;
                    cacheService.Flush(_showSliders, nameof(_showSliders));
                }
            }
        }

        public VideoQuality VideoQuality
        {
            get { return _videoQuality; }
            set
            {
                if (_videoQuality != value)
                {
                    _videoQuality = value;
                    cacheService.Flush(_videoQuality, VideoQualityValueName);
                }
            }
        }

        public IWorkoutContainer WorkoutContainer { get; set; }

        public bool FabOpen { get; set; }

        public bool OverrideRequireStart { get; set; }

        /// <summary>
        /// Defaults to the leaderboard
        /// </summary>
        public WidgetType PreferredRightWorkoutWidget
        {
            get
            {
                // With nothing stored, the leaderboard is shown on the right.
                return _preferredRightWorkoutWidget ?? WidgetType.Leaderboard;
            }
            set
            {
                _preferredRightWorkoutWidget = value;
                cacheService.Flush(_preferredRightWorkoutWidget, nameof(_preferredRightWorkoutWidget));
            }
        }

        /// <summary>
        /// Always defaults to HR
        /// </summary>
        public WidgetType PreferredLeftWorkoutWidget
        {
            get
            {
                // With nothing stored, the heart-rate target widget is shown on the left.
                return _preferredLeftWorkoutWidget ?? WidgetType.HRTarget;
            }
            set
            {
                _preferredLeftWorkoutWidget = value;
                cacheService.Flush(_preferredLeftWorkoutWidget, nameof(_preferredLeftWorkoutWidget));
            }
        }

        /// <summary>
        /// 60 × 1000 = 60000 milliseconds.
        /// </summary>
        public int MinimumWorkoutDuration => 60 * 1000; // 1 minute converted to miliseconds
        public double MinimumWorkoutDistance => 8.05; // 5 miles converted to kilometers

        public bool HideHrWidgetUntilHrm
        {
            get
            {
                return _hideHrWidgetUntilHrm;
            }
            set
            {
                // Flushes on every set, even when the value has not changed.
                _hideHrWidgetUntilHrm = value;
                cacheService.Flush(_hideHrWidgetUntilHrm, nameof(_hideHrWidgetUntilHrm));
            }
        }

        public void ClearAndDisposeWorkoutContainer()
        {
            // After disposing, the reference is cleared, so code that tests WorkoutContainer for
            // null sees no workout.
            WorkoutContainer?.Dispose();
            WorkoutContainer = null;
        }

        #region IDisposable Support
        public void Dispose()
        {
            // Only finalization is suppressed; neither the workout container nor the cache service
            // is disposed here.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
