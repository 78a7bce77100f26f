using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Collections;
using fenreVio.Logger;
using fenreVio.Mathematics;
using fenreVio.Video;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Core.ViewModels;
using Newtonsoft.Json;
using Shire.Core;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Util;
using Pelrenia.Core;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;
using Wolf.Core.Media.Services;
using Wolf.Core.RetailDemo.Services;
using Wolf.Core.Services;
using Wolf.Core.Services.Platform;
using Wolf.Core.Services.WorkoutContainer;

namespace Wolf.Core.RetailDemo.ViewModels
{
    /// <summary>
    /// A base class for demo mode view models which show videos.
    /// </summary>
    public abstract class DemoModeVideoViewModel : DemoModeViewModelBase
    {

        private const int VolumeTimeoutMs = 3000;

        // Fields

        #region Fields

        private Subject<object> _whenMarketingVideoAssetLookupFailed = new Subject<object>();

        private IDisposable videoPlaybackCompletedSub;
        private IDisposable volumeMetricSub;

        private readonly IMainThreadSchedulerService schedulerService;
        private readonly IPlatformMediaVolumeService platformMediaVolumeService;

        protected readonly IMediaSettings mediaSettings;
        protected readonly IVolumeFacade volumeFacade;

        private bool isNavigatingAway;
        private bool videoHasStarted;
        private string videoFilePath;
        private bool loopVideo;
        private float initialVolume;
        private IDisposable dismissTimerSub;
        private IDisposable videoPlaybackChangedSub;
        private IDisposable videoErrorSub;
        private int? ignoreInitialVolume;

        #endregion Fields

        #region Binders and Tickers

        /// <summary>
        /// Gets the video player.
        /// </summary>
        /// <value>The video player.</value>
        public ICombinedAudioVideoPlayer VideoPlayer { get; private set; }

        /// <summary>
        /// Gets the video start delay in milliseconds.
        /// </summary>
        /// <value>The video start delay in milliseconds.</value>
        protected virtual int VideoStartDelayMs => 1000;

        /// <summary>
        /// Gets a sequence of discrete events which indicates when the attempt to find the
        /// Strength Mirror Demo Mode video asset has failed.
        /// </summary>
        public IObservable<object> WhenMarketingVideoAssetLookupFailed => _whenMarketingVideoAssetLookupFailed;

        /// <summary>
        /// Gets the last stored trainer volume.
        /// </summary>
        private float LastTrainerVolume => mediaSettings.TrainerVolume;

        /// <summary>
        /// Gets a bindable field which specifies the location of the demo mode marketing video.
        /// </summary>
        public readonly INC<string> VideoFilePath = new NC<string>();

        /// <summary>
        /// Gets a bindable property indicating whether loading is currently in progress.
        /// </summary>
        public readonly INC<bool> ShowLoading = new NC<bool>(true);

        /// <summary>
        /// Gets or sets a bindable property which indiciates the current trainer volume.
        /// </summary>
        public readonly INC<float> VideoVolume = new NC<float>(0);

        /// <summary>
        /// A bindable property which controls whether to show the volume bar.
        /// </summary>
        public readonly INC<bool> ShowVolumeBar = new NC<bool>();

        /// <summary>
        /// A bindable property which indicates whether the caption controls are shown.
        /// </summary>
        public readonly INC<bool> ShowCaptionControls = new NC<bool>();

        /// <summary>
        /// A bindable property which indicates whether the skip button is shown.
        /// </summary>
        public readonly INC<bool> ShowSkipButton = new NC<bool>();

        /// <summary>
        /// A bindable property which indicates whether the volume button is shown.
        /// </summary>
        public readonly INC<bool> ShowVolumeButton = new NC<bool>();

        /// <summary>
        /// Gets a command which bindably skips the video and goes to the marketing page.
        /// </summary>
        public ICommand SkipVideoButtonTapped { get; }

        /// <summary>
        /// Gets a command which bindably toggles whether the volume bar is shown.
        /// </summary>
        public ICommand ToggledVolumeButtonTapped { get; }

        /// <summary>
        /// Gets a command which handles touches on the screen.
        /// </summary>
        public ICommand ScreenTouched => new MvxCommand(DoScreenTouched);

        /// <summary>
        /// Gets an optional delegate that is alerted of screen touches and volume changes.
        /// </summary>
        public IDelegate Delegate { get; }

        #endregion Binders and Tickers

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DemoModeVideoViewModel"/> class.
        /// </summary>
        /// <param name="localSettings">Local settings.</param>
        /// <param name="oldDemoModeService">OldDemoMode service.</param>
        /// <param name="videoPlayer">Video Player.</param>
        /// <param name="returnDelegate">Return delegate.</param>
        protected DemoModeVideoViewModel(
            ILocalSettings localSettings,
            IOldDemoModeService oldDemoModeService,
            ICombinedAudioVideoPlayer videoPlayer,
            IMainThreadSchedulerService schedulerService,
            IPlatformMediaVolumeService platformMediaVolumeService,
            IMediaSettings mediaSettings,
            IVolumeFacade volumeFacade,
            IDelegate returnDelegate = null
        ) : base(localSettings, oldDemoModeService)
        {
            VideoPlayer = videoPlayer;
            this.schedulerService = schedulerService;
            this.platformMediaVolumeService = platformMediaVolumeService;
            this.mediaSettings = mediaSettings;
            this.volumeFacade = volumeFacade;

            Delegate = returnDelegate;

            SkipVideoButtonTapped = new MvxCommand(DoGoToMarketingPage);
            ToggledVolumeButtonTapped = new MvxCommand(DoToggleVolume);
        }

        #endregion Constructor

        #region Init

        /// <summary>
        /// A class which can be used to specify parameters for navigating to this view model.
        /// </summary>
        public class NavObject
        {
            /// <summary>Gets or sets the optional video source to play instead of the marketing demo video.</summary>
            /// <value>The video file path.</value>
            public string VideoFilePath { get; set; }

            /// <summary>Gets or sets a value indicating whether the skip button is hidden.</summary>
            /// <value>A value indicating whether the skip button is hidden.</value>
            public bool HideSkipButton { get; set; }

            /// <summary>Gets or sets a value indicating whether the volume button is hidden.</summary>
            /// <value>A value indicating whether the volume button is hidden.</value>
            public bool HideVolumeButton { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether the video should loop when it reaches the end.
            /// </summary>
            /// <value>Whether the video should loop when it reaches the end.</value>
            public bool LoopVideo { get; set; }

            /// <summary>
            /// Gets or sets the initial trainer volume to use when the video is started.
            /// If unspecified, NaN is used and the last stored trainer volume will be loaded.
            /// </summary>
            public float InitialVolume { get; set; } = float.NaN;
        }

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        /// <param name="navigationObject">An object which specifies parameters for navigating to this view model.</param>
        public async Task Init(NavObject navigationObject)
        {
            videoFilePath = navigationObject.VideoFilePath;
            ShowSkipButton.Value = !navigationObject.HideSkipButton;
            loopVideo = navigationObject.LoopVideo;
            initialVolume = navigationObject.InitialVolume;
            ShowVolumeButton.Value = !navigationObject.HideVolumeButton;

            volumeMetricSub = volumeFacade.ObserveVolumeChanges().SubscribeWithErrorLogging(WhenConsoleVolumeChanged);

            // NaN means no initial volume was supplied; only an explicit value pushes the console
            // volume, and that value is remembered so its change event can be ignored.
            if (!float.IsNaN(initialVolume))
            {
                var bottomAltTouchMonitor = new InWorkoutSystemVolumeInteractor(
                    currentConsoleService,
                    deviceInfo,
                    mediaSettings,
                    platformMediaVolumeService,
                    volumeFacade,
                    200);

                // The 0 to 1 volume is mapped to the integer console scale, and that mapped value
                // is what the change handler compares against.
                int volumeValue = SystemVolumeHelper.MapVolume(initialVolume);
                ignoreInitialVolume = volumeValue;

                Log.Trace(LogTag, $"Setting demo mode video initial volume to {volumeValue}.");

                bottomAltTouchMonitor.SetConsoleVolume(volumeValue);
            }
        }

        private void WhenConsoleVolumeChanged(FitnessValueChange<int> volumeChange)
        {
            // The first volume change after Init may be the echo of the initial volume set there;
            // it is skipped once so it is not forwarded to the delegate. The marker is cleared
            // after any change, so a later change to the same value is handled normally. A console
            // that connects after Init reports its own volume first, as a change from itself: that
            // is not the user's change either.
            if ((ignoreInitialVolume.HasValue && ignoreInitialVolume.Value == volumeChange.Current) || volumeChange.Old == volumeChange.Current)
            {
                Log.Trace(LogTag, $"Demo mode video ignoring initial volume change from {volumeChange.Old} to {volumeChange.Current}.");
            }
            else
            {
                Log.Trace(LogTag, $"Demo mode video handling volume change from {volumeChange.Old} to {volumeChange.Current}.");
                HandleConsoleVolumeChanged(volumeChange);
            }

            // Cleared even when the first change differs from the initial value, so only the very
            // first change is ever compared.
            ignoreInitialVolume = null;
        }

        /// <summary>
        /// Handles the console volume changed event.
        /// </summary>
        /// <param name="volumeChange">The new volume.</param>
        protected virtual void HandleConsoleVolumeChanged(FitnessValueChange<int> volumeChange)
        {
            if (Delegate == null)
            {
                return;
            }

            // Console volume arrives as an integer percentage; for example 45 becomes 0.45 for the
            // delegate.
            float volume = volumeChange.Current / 100.0f;

            Delegate.ScreensaverVolumeChanged(volume);
        }

        private void DoScreenTouched()
        {
            if (Delegate == null)
            {
                return;
            }

            Log.Trace("DemoModeVideoViewModel", "Screen has been touched.");

            // The delegate is awaited off the calling thread; the player is stopped and the view
            // closed only when the delegate answers true.
            Task.Run(async () =>
            {
                bool dismiss = await Delegate.ScreenTouched();

                if (dismiss)
                {
                    isNavigatingAway = true;
                    VideoPlayer.Stop(PlayerType.Viewer);
                    DoClose();
                }
            });
        }

        /// <summary>
        /// Updates the console volume.
        /// </summary>
        /// <param name="volume">The volume to apply to the console.</param>
        public virtual void UpdateConsoleVolume(float volume)
        {
        }

        #endregion Init

        #region Navigation / Back button behavior

        /// <summary>
        /// Called before the view becomes visible.
        /// </summary>
        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            // Subscriptions are replaced rather than added, so showing the view again does not
            // duplicate completion or error handlers.
            StartPlayBackCompleteSub();

            videoErrorSub?.Dispose();

            videoErrorSub = VideoPlayer?.VideoErrorOccured?.SubscribeAsyncWithErrorLogging(ex =>
            {
                return HandleVideoPlayerError(ex);
            });

            // When no usable path is found the failure handler has already navigated away, so the
            // volume is not loaded.
            bool videoPathFound = UpdateVideoFilePath();

            if (!videoPathFound)
            {
                return;
            }

            VideoVolume.Value = LastTrainerVolume;
        }

        /// <summary>
        /// Called when the view becomes visible.
        /// </summary>
        public override void OnAfterViewShown()
        {
            base.OnAfterViewShown();
            Task.Run(AttemptLoadStartVideo);
        }

        private async Task AttemptLoadStartVideo()
        {
            // Returns early if the view was disposed or navigation already began before the start
            // was attempted.
            if (isDisposed || isNavigatingAway)
            {
                return;
            }

            // The start is held back by VideoStartDelayMs (1000 ms unless overridden) before
            // loading begins.
            await Task.Delay(VideoStartDelayMs);

            bool loaded = await LoadVideo();

            if (loaded)
            {
                PlayVideo();
            }
            else
            {
                // On load failure the spinner is hidden before reporting the failure and leaving
                // for the marketing page.
                ShowLoading.Value = false;
                HandleVideoAssetLookupFailed();
            }
        }

        private void PlayVideo()
        {
            if (isDisposed)
            {
                return;
            }

            VideoPlayer?.Play(PlayerType.Main);
        }

        private bool UpdateVideoFilePath()
        {
            if (DemoMode1Service == null)
            {
                Log.Error(LogTag, "DemoMode1Service is null.");
                HandleVideoAssetLookupFailed();

                return false;
            }

            string marketingFileName = DemoMode1Service.MarketingVideoFileName;

            // Completeness checks apply only when content must be downloaded and the old service
            // asks for these assets; otherwise the path is built without verification.
            if (DemoMode1Service.DoesRequireDownloadingContent)
            {
                if (DemoMode1Service is IOldRetailDemoMode1Service oldDemoMode1Service && oldDemoMode1Service.ShouldUseSmdmAssets)
                {
                    IDictionary<string, FileDownloadReport> storedAssets = oldDemoMode1Service.GetStoredAssets();

                    // An empty or null asset set fails the lookup before looking up the file by
                    // name.
                    if (storedAssets.CountSafe() < 1)
                    {
                        Log.Error(LogTag, "DemoMode1Service had zero stored assets.");
                        HandleVideoAssetLookupFailed();

                        return false;
                    }

                    FileDownloadReport marketingFileReport = storedAssets.GetValueSafely(marketingFileName);

                    if (marketingFileReport == null)
                    {
                        Log.Error(LogTag, $"DemoMode1Service had no file with required filename \"{marketingFileName}\".");

                        Log.Error(LogTag, "Assets found in storage:");
                        Log.Error(LogTag, JsonConvert.SerializeObject(storedAssets, Formatting.Indented));

                        HandleVideoAssetLookupFailed();

                        return false;
                    }

                    // The asset must report a successful download and a byte count equal to the
                    // resource size; a partial file fails the lookup rather than being played
                    // truncated.
                    if (!marketingFileReport.DownloadedSuccessfully || marketingFileReport.ResourceBytes != marketingFileReport.DownloadedBytes)
                    {
                        Log.Error(LogTag, $"DemoMode1Service had incomplete file report for file \"{marketingFileName}\".");

                        Log.Error(LogTag, "Assets found in storage:");
                        Log.Error(LogTag, JsonConvert.SerializeObject(storedAssets, Formatting.Indented));

                        HandleVideoAssetLookupFailed();

                        return false;
                    }
                }
            }

            // A path passed in the navigation object takes precedence over the marketing video
            // path.
            if (string.IsNullOrEmpty(videoFilePath))
            {
                VideoFilePath.Value = System.IO.Path.Combine(DemoMode1Service.MarketingVideoFolderPath, marketingFileName);
            }
            else
            {
                VideoFilePath.Value = videoFilePath;
            }

            Log.Trace(LogTag, "Marketing video file path found at: " + VideoFilePath.Value);

            return true;
        }

        private async Task<bool> LoadVideo()
        {
            if (VideoPlayer == null)
            {
                return false;
            }

            Log.Trace("Video", "Loading video from direct source: uri: " + VideoFilePath.Value);

            // Any earlier position subscription is replaced so repeated loads do not stack
            // handlers.
            videoPlaybackChangedSub?.Dispose();
            videoPlaybackChangedSub = VideoPlayer.WhenVideoPositionSecondsChanged.SubscribeWithErrorLogging(HandleVideoPositionSecondsChanged);

            try
            {
                // With an explicit initial volume the console volume already carries the level, so
                // the player stays at full (1) to avoid scaling it a second time; otherwise the
                // stored trainer volume is applied to the player.
                if (float.IsNaN(initialVolume))
                {
                    VideoPlayer.VideoVolume = mediaSettings.TrainerVolume;
                }
                else
                {
                    // We don't want the video player's volume modified to differ from system volume so we're going to leave this at full.
                    VideoPlayer.VideoVolume = 1;
                }

                // Any exception from loading or the caption check makes the load report failure
                // instead of propagating.
                await VideoPlayer.StartLoadDirectSource(VideoFilePath.Value);

                await DetermineExistenceOfClosedCaptions();
            }
            catch (Exception e)
            {
                Log.Error("Video", $"Exception occurred loading from direct video source: {e}");
                return false;
            }

            return true;
        }

        private async Task DetermineExistenceOfClosedCaptions()
        {
            IClosedCaptionsLanguagesDetector closedCaptionsLanguagesDetector;

            // Captions are optional; with no detector registered the caption controls stay hidden.
            Mvx.TryResolve(out closedCaptionsLanguagesDetector);

            if (closedCaptionsLanguagesDetector == null)
            {
                ShowCaptionControls.Value = false;

                return;
            }

            ShowCaptionControls.Value = await closedCaptionsLanguagesDetector.CurrentVideoHasCaptions(VideoPlayer);
        }

        private void HandleVideoPositionSecondsChanged(double position)
        {
            if (isDisposed || videoHasStarted)
            {
                return;
            }

            // The spinner stays up until playback position first moves past zero; the subscription
            // is then dropped so this runs once.
            if (position > 0)
            {
                videoHasStarted = true;
                videoPlaybackChangedSub?.Dispose();
                videoPlaybackChangedSub = null;
                HandleVideoStarted();
            }
        }

        private void HandleVideoStarted()
        {
            if (isDisposed)
            {
                return;
            }

            ShowLoading.Value = false;
        }

        private void HandleVideoAssetLookupFailed()
        {
            _whenMarketingVideoAssetLookupFailed?.OnNext(null);
            DoGoToMarketingPage();
        }

        private void VideoPlaybackCompleted(bool completed)
        {
            // Looping rewinds and replays the main player; a one time video stores the trainer
            // volume and then leaves for the marketing page.
            if (loopVideo)
            {
                VideoPlayer?.SeekTo(0, PlayerType.Main, true);
                VideoPlayer?.Play(PlayerType.Main);
            }
            else
            {
                mediaSettings.CommitTrainerVolumeToStorage();
                DoGoToMarketingPage();
            }
        }

        private void DoGoToMarketingPage()
        {
            // Guards against navigating twice when skip, completion, failure and a dismiss touch
            // race; the flag is never reset, so this instance navigates at most once.
            if (isNavigatingAway || isDisposed)
            {
                return;
            }

            isNavigatingAway = true;
            VideoPlayer?.Pause(PlayerType.Viewer);

            Log.Trace(LogTag, "Updating last observed touch.");

            // Touch time is refreshed so the demo does not treat the return to the marketing page
            // as idle.
            if (Mvx.TryResolve(out ITouchMonitor touch))
            {
                touch.UpdateLastObservedTouch();
            }

            Log.Trace(LogTag, "Navigating to Strength Mirror Demo Mode marketing page.");
            GoToDemoModeMarketingPage(true);
        }

        private void StartPlayBackCompleteSub()
        {
            videoPlaybackCompletedSub?.Dispose();
            videoPlaybackCompletedSub = VideoPlayer?.VideoPlaybackCompleted.Subscribe(VideoPlaybackCompleted);
        }

        #endregion Navigation / Back button behavior

        /// <summary>
        /// Handles the trainer volume change.
        /// </summary>
        [DependsOn(nameof(VideoVolume))]
        protected void TrainerVolumeChanged()
        {
            // With a delegate present the view is a screensaver, so volume changes are neither
            // stored nor applied to the player or console.
            if (Delegate != null)
            {
                // We're in the screensaver, we don't want to save the volume.
                return;
            }

            // The bound value may be outside 0 to 1; it is clamped before it is stored, applied to
            // the player or passed to the console.
            var clampedVolume = VideoVolume.Value.Clamp(0, 1);

            mediaSettings.UpdateTrainerVolume(clampedVolume, false);

            if (VideoPlayer != null)
            {
                VideoPlayer.VideoVolume = clampedVolume;
            }

            UpdateConsoleVolume(clampedVolume);
        }

        /// <summary>
        /// Runs on every volume change as well as on toggle, so adjusting the volume restarts the 3
        /// second window before the bar hides.
        /// </summary>
        [DependsOn(nameof(VideoVolume))]
        private void UpdateDismissSub()
        {
            // Disposing the earlier timer before starting a new one keeps only the latest
            // countdown alive.
            dismissTimerSub?.Dispose();

            // The hide is observed on the main thread scheduler because it updates a bound
            // property.
            dismissTimerSub = Observable.Timer(TimeSpan.FromMilliseconds(VolumeTimeoutMs))
                .ObserveOn(schedulerService.Scheduler)
                .SubscribeWithErrorLogging(
                    _ =>
                    {
                        ShowVolumeBar.Value = false;
                    }
                );
        }

        /// <summary>
        /// Toggles whether the volume bar is shown.
        /// </summary>
        protected void DoToggleVolume()
        {
            ShowVolumeBar.Value = !ShowVolumeBar.Value;
            UpdateDismissSub();
        }


        /// <summary>
        /// A player error reloads the same source and, if that load succeeds, seeks back to the
        /// last known position; failures here are only logged.
        /// </summary>
        private async Task HandleVideoPlayerError(Exception exception)
        {
            try
            {
                if (VideoPlayer != null)
                {
                    await VideoPlayer.StartLoadDirectSource(VideoFilePath.Value);
                    if (!VideoPlayer.VideoFailedToLoad)
                    {
                        VideoPlayer.SeekTo(VideoPlayer?.LastVideoPositionSeconds ?? 0, PlayerType.Viewer, true);
                    }
                    else
                    {
                        Log.Error("Video", "Failed to load video. No error available.");
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error("Video", $"Failed to load video after player Error. Exception: {e.GetBaseException()}");
            }
        }

        #region Disposable support and cleanup

        /// <summary>
        /// Disposes managed disposable objects.
        /// </summary>
        protected override void DisposeDisposableObjects()
        {
            // The subject is disposed and nulled, which is why its OnNext is called through a null
            // check.
            _whenMarketingVideoAssetLookupFailed?.Dispose();
            _whenMarketingVideoAssetLookupFailed = null;

            DisposePlayBackCompleteSub();
            DisposeVideoPlayer();

            dismissTimerSub?.Dispose();
            dismissTimerSub = null;

            videoPlaybackChangedSub?.Dispose();
            videoPlaybackChangedSub = null;

            videoErrorSub?.Dispose();
            videoErrorSub = null;

            volumeMetricSub?.Dispose();
            volumeMetricSub = null;

            base.DisposeDisposableObjects();
        }

        private void DisposePlayBackCompleteSub()
        {
            videoPlaybackCompletedSub?.Dispose();
            videoPlaybackCompletedSub = null;
        }

        /// <summary>
        /// Disposes the video player.
        /// </summary>
        private void DisposeVideoPlayer()
        {
            // The player is paused before it is disposed and then released so later callbacks see
            // no player.
            VideoPlayer?.Pause(PlayerType.Viewer);
            VideoPlayer?.Dispose();
            VideoPlayer = null;
        }

        #endregion Disposable support and cleanup

        #region IDelegate

        /// <summary>
        /// A delegate which is alerted of screen touches and screensaver volume changes.
        /// </summary>
        public interface IDelegate
        {
            /// <summary>
            /// Called when the user touches the screen.
            /// </summary>
            Task<bool> ScreenTouched();

            /// <summary>
            /// Called when the screensaver's volume changes.
            /// </summary>
            /// <param name="volume">The new volume.</param>
            void ScreensaverVolumeChanged(float volume);
        }

        #endregion IDelegate
    }
}
