/*
 * Base for screens that play one video, named by BrightcoveVideoId. The constructor takes the
 * video service's prebuffered player or starts prebuffering, then copies the buffered seconds into
 * VideoBuffer once a second, which re-evaluates ShouldShowLoading. Showing the view subscribes to
 * playback completion, unless the video loops, and to wifi disconnection, which reloads the source
 * and seeks back. Setting ShowSkipSecondsRemaining starts a one-second countdown that reveals the
 * skip button; a skip press and playback completion both lead to NavigateToNext. OnPause and
 * OnResume pass the app lifecycle to the player, and Dispose tears down the subscriptions and the
 * player.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Akavache;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using PropertyChanged;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.Util.Extensions;
using Shire.Core.Wifi;
using fenreVio.Logger;
using fenreVio.Video;
using Wolf.Core.Services;
using Shire.Core.Hollywood;
using DependsOnAttribute = Shire.Core.PropertyDependency.Attributes.DependsOnAttribute;
using Pelrenia.Core.Util;

namespace Wolf.Core.ViewModels
{
    public abstract class BaseVideoViewModel : BaseViewModel
    {
        /// <summary>
        /// Seconds of buffer ahead below which ShouldShowLoading turns true; with 0.5 s left the
        /// indicator shows, with 1.2 s it does not.
        /// </summary>
        private const double ShowLoadingBufferFloor = 0.75;

        public readonly INC<bool> ShowSkipButton = new NC<bool>(false);
        public INC<double> VideoBuffer = new NC<double>();
        public abstract string BrightcoveVideoId { get; }

        private int showSkipTimerDuration = 1; // second
        private int secondsRemainingToPreloadWebView = 5; // second
        /// <summary>
        /// Stays -1 until a countdown is set; a tick from that value reaches -2 and shows the
        /// button at once.
        /// </summary>
        private int _showSkipSecondsRemaining = -1;
        private bool applicationPaused;
        private IDisposable showSkipTimer;
        private IDisposable videoPlaybackCompletedSub;
        private IDisposable bufferUpdateTimer;
        private IDisposable wifiStateChanged;
        protected readonly IVideoService videoService;

        /// <summary>
        /// Emits the player once the video service has it ready (the view attaches it then when
        /// there was none at its start).
        /// </summary>
        public IObservable<ICombinedAudioVideoPlayer> VideoPlayerReady => videoService.VideoReady;
        protected readonly IWifiService wifiService;

        protected BaseVideoViewModel(ILocalSettings localSettings, IVideoService videoService, IWifiService wifiService = null) 
            : base(localSettings)
        {
            this.wifiService = wifiService;
            this.videoService = videoService;
            // BrightcoveVideoId is read here, before the subclass constructor body runs, so an
            // override must not rely on state that body sets.
            this.VideoPlayer = this.GetPreBufferedVideoPlayer();
            this.StartBufferUpdater();
        }

        private ICombinedAudioVideoPlayer GetPreBufferedVideoPlayer()
        {
            return this.videoService.PreBufferedVideoPlayer ?? this.videoService.StartPrebufferingVideo(this.BrightcoveVideoId);
        }

        public override void Dispose()
        {
            wifiStateChanged?.Dispose();
            wifiStateChanged = null;
            this.DisposePlayBackCompleteSub();
            this.DisposeBufferUpdateTimer();
            this.DisposeVideoPlayer();
            this.StopShowSkipTimer();
            base.Dispose();
        }

        private void DisposePlayBackCompleteSub()
        {
            this.videoPlaybackCompletedSub?.Dispose();
            this.videoPlaybackCompletedSub = null;
        }

        private void DisposeVideoPlayer()
        {
            this.VideoPlayer?.Dispose();
            this.VideoPlayer = null;
        }

        private void DisposeBufferUpdateTimer()
        {
            this.bufferUpdateTimer?.Dispose();
            this.bufferUpdateTimer = null;
        }

        public override Task OnViewShown()
        {
            // With LoopVideo true, no completion subscription is made, so the end of playback
            // never calls NavigateToNext.
            if (!this.LoopVideo)
                this.StartPlayBackCompleteSub();

            // The previous subscription is dropped first, so showing the view again leaves only
            // one wifi handler.
            wifiStateChanged?.Dispose();
            // Only Disconnected states pass the filter; with no wifi service the subscription
            // stays null.
            wifiStateChanged = wifiService?
                .WhenNetworkStateChanged
                .Where(x => WifiNetworkState.Disconnected == x)
                .SubscribeAsync(async x =>
                {
                    await this.ResumeVideoAfterWifiDisconnect();
                }, ex => Log.Error("Video", $"Error resuming video on wifi state change: {ex.GetBaseException()}"));

            return base.OnViewShown();
        }

        protected override void OnViewHidden()
        {
            base.OnViewHidden();
            this.StopShowSkipTimer();
        }

        public async Task OnResume()
        {
            // The player's resume hook runs only after OnPause has set the flag, and only once per
            // pause; Play is called on every resume.
            if (this.applicationPaused)
            {
                this.applicationPaused = false;
                if (this.VideoPlayer != null)
                    await VideoPlayer?.ApplicationResumed();
            }
            this.VideoPlayer?.Play();
        }

        public virtual bool LoopVideo { get; } = false;

        public void OnPause()
        {
            this.applicationPaused = true;
            this.VideoPlayer?.ApplicationPaused();
        }

        private void StartPlayBackCompleteSub()
        {
            this.videoPlaybackCompletedSub?.Dispose();
            // Null when there is no player, so no completion is observed in that case.
            this.videoPlaybackCompletedSub = this.VideoPlayer?.VideoPlaybackCompleted.Subscribe(this.VideoPlaybackCompleted);
        }

        protected virtual void NavigateToNext()
        {
            this.VideoPlayer?.Pause();
            this.StopShowSkipTimer();
        }

        protected override void DoClose()
        {
            base.DoClose();
            // The player is paused, the service cleaned up, then the player disposed and cleared,
            // so a later Dispose finds no player to dispose again.
            this.VideoPlayer?.Pause();
            this.videoService?.Cleanup();
            this.VideoPlayer?.Dispose();
            this.VideoPlayer = null;
        }

        private void StartBufferUpdater()
        {
            this.bufferUpdateTimer?.Dispose();
            // Timer emits a single 0 after one second and Repeat resubscribes, giving one tick per
            // second; the tick value is ignored.
            this.bufferUpdateTimer = Observable.Repeat(Observable.Timer(TimeSpan.FromSeconds(1)))
                .Subscribe(this.OnBufferUpdate);
        }

        private void OnBufferUpdate(long x)
        {
            VideoBuffer.Value = VideoPlayer?.BufferedSeconds ?? 0;
        }

        private async Task ResumeVideoAfterWifiDisconnect()
        {
            // The fallback type only feeds the log line; the reload below runs only when there is
            // a player.
            var playbackType = VideoPlayer?.SelectedPlaybackType ?? PlaybackType.StreamNoRestrictions;
            Log.Trace("Video", $"Reloading video stream on wifi connection state change with playback type: {playbackType}");
            try
            {
                if (VideoPlayer != null)
                {
                    // The position is read before the reload so playback can return to it; the
                    // seek is skipped when the load failed.
                    var position = VideoPlayer.LastVideoPositionSeconds;
                    await VideoPlayer.StartLoadSource(BrightcoveVideoId, VideoPlayer.SelectedPlaybackType);
                    if (!VideoPlayer.VideoFailedToLoad)
                        VideoPlayer.SeekTo(position, PlayerType.Video, true);
                }
            }
            catch (Exception ex)
            {
                // Reload errors are logged and handled here, so they never reach the
                // subscription's error handler.
                Log.Error("Video", $"Failed to load video after wifi disconnect. Exception: {ex.GetBaseException()}");
            }
        }

        public int SkipButtonShownAnimationDuration => 750;
        public ICommand SkipButtonPress => new MvxCommand(SkipButtonPressed);

        protected virtual void SkipButtonPressed()
        {
            this.NavigateToNext();
        }

        protected virtual void VideoPlaybackCompleted(bool completed)
        {
            this.NavigateToNext();
        }

        public void StartTick()
        {
            // A countdown that is already running is kept; setting ShowSkipSecondsRemaining again
            // only changes the count it works through.
            if (this.showSkipTimer != null)
                return;
            this.showSkipTimer = Observable.Interval(TimeSpan.FromSeconds(showSkipTimerDuration)).Subscribe(this.ShowSkipTimerTick);
        }

        public void StopShowSkipTimer()
        {
            this.showSkipTimer?.Dispose();
            this.showSkipTimer = null;
        }

        public ICombinedAudioVideoPlayer VideoPlayer { get; private set; }

        private void ShowSkipTimerTick(long a)
        {
            // While the app is paused, the tick is skipped without counting, so the countdown
            // stops with the app.
            if (applicationPaused)
                return;
            _showSkipSecondsRemaining--;
            // With the count set to 3, the ticks at one, two and three seconds take it to 0 and
            // the button appears; stopping the timer makes SkipButtonDidShow run once.
            if (_showSkipSecondsRemaining <= 0)
            {
                this.StopShowSkipTimer();
                this.ShowSkipButton.Value = true;
                this.SkipButtonDidShow();
            }
        }

        public virtual int ShowSkipSecondsRemaining
        {
            get => _showSkipSecondsRemaining;
            set
            {
                _showSkipSecondsRemaining = value;
                this.StartTick();
            }
        }

        /// <summary>
        /// override this to do stuff after skip button has been shown i.e. preload webview for signup
        /// </summary>
        protected virtual void SkipButtonDidShow()
        {
        }

        public virtual bool CanShowLoading => true;

        /// <summary>
        /// Declared dependent on VideoBuffer, which the one-second updater rewrites, so bindings
        /// read it again each second.
        /// </summary>
        [DependsOn(nameof(VideoBuffer))]
        public bool ShouldShowLoading
        {
            get
            {
                // A subclass can switch the indicator off entirely through CanShowLoading.
                var canShowLoading = this.CanShowLoading;
                if (!canShowLoading)
                    return false;

                // No player, or a player still loading, counts as loading.
                if (VideoPlayer?.IsLoading ?? true)
                {
                    return true;
                }

                return (VideoPlayer?.BufferSecondsRemaining ?? 0) < ShowLoadingBufferFloor;
            }
        }
    }
}
