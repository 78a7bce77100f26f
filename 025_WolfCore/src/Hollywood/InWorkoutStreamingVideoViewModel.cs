/*
 * Drives in-workout video playback from the treadmill or bike console's state and keeps the
 * loading overlay in step with video buffering. The constructor wires the console state stream,
 * the headphone-connect stream and optional debug polling. OnViewShown adds the player error and
 * buffer-status subscriptions and then applies the console's current state. OnStateChanged maps
 * each console state to play, pause, mute or music-only. Volumes always pass through SetVolumes,
 * which caps them for headphones and can mirror them to the console. Dispose releases every
 * subscription and tells the sync service that the session ended.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using System.Timers;
using Akavache;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using fenreVio.Mathematics;
using fenreVio.Video;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Newtonsoft.Json;
using Shire.Core.Extensions;
using Shire.Core.Ble.Headphone;
using Shire.Core.Music;
using Pelrenia.Core;
using Pelrenia.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.Hollywood.Analytics;
using Wolf.Core.Hollywood.Services.VideoBufferMonitoring;
using Wolf.Core.Hollywood.Services.VideoSync;
using Wolf.Core.Media;
using Wolf.Core.Media.Services;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.InWorkout.Pages;
using Shire.Core.FitPro.Console;

namespace Wolf.Core.Hollywood
{
    public class InWorkoutStreamingVideoViewModel : InWorkoutPageViewModel
    {
        public readonly IMediaService MediaService;
        private readonly IVideoSyncService syncService;
        private readonly IWolfAnalytics wolfAnalytics;
        private readonly HeadphoneConnectionHelperBase headphoneConnection;
        private readonly ILockScreenMediaSettings lockScreenMediaSettings;
        private readonly IMediaSettings mediaSettings;
        private readonly IVideoPlayerErrorHandler videoPlayerErrorHandler;
        private readonly IVideoBufferMonitoringService videoBufferService;

        /// <summary>
        /// Set once the failed-load analytics event is sent and never cleared, so each view model
        /// reports at most one load failure.
        /// </summary>
        private bool didReportVideoFailedToLoad = false;
        private readonly Subject<bool> _whenLowBufferSeen = new Subject<bool>();
        public IObservable<bool> WhenLowBufferSeen => _whenLowBufferSeen;

        private IDisposable videoErrorSub;
        private IDisposable stateChangeSub;
        private IDisposable videoBufferStatusSub;
        private IDisposable playerStateSub;
        private IDisposable headphoneConnectionSub;

        public string AppNameString { get => AppStrings.app_name; }
        public bool PerformDebugBindings { get; private set; }
        /// <summary>
        /// Null when the media service, its video service or the pre-buffered player is missing, so
        /// most members below check for null before using it.
        /// </summary>
        public ICombinedAudioVideoPlayer VideoPlayer => MediaService?.Video?.PreBufferedVideoPlayer;
        public bool ShowCaptions => MediaService?.Video?.ShowCaptions == true;

        /// <summary>
        /// This is essentially just the text under the loading symbol
        /// </summary>
        public readonly INC<string> VideoBufferText = new NC<string>(string.Empty);
        public readonly INC<bool> ShouldShowLoading = new NC<bool>();
        public readonly INC<bool> ShouldShowDebugOverlay = new NC<bool>();
        public readonly INC<string> VideoTitle = new NC<string>();
        public readonly INC<string> VideoBufferingDescription = new NC<string>(string.Empty);
        public readonly INC<string> VideoDebugString = new NC<string>(string.Empty);
        public readonly Subject<bool> VideoPlayerWillPlay = new Subject<bool>();

        /// <summary>
        /// The buffer monitoring service is optional; every use of it below is null-conditional, so
        /// the page works without buffer text or loading state.
        /// </summary>
        public InWorkoutStreamingVideoViewModel(ILocalSettings localSettings,
                                                IMediaService mediaService,
                                                IVideoSyncService videoSyncService,
                                                IWolfAnalytics wolfAnalytics,
                                                HeadphoneConnectionHelperBase headphoneConnection,
                                                ILockScreenMediaSettings lockScreenMediaSettings,
                                                IDeveloperSettings developerSettings,
                                                IMediaSettings mediaSettings,
                                                IVideoPlayerErrorHandler videoPlayerErrorHandler,
                                                IVideoBufferMonitoringService videoBufferService = null) : base(localSettings)
        {
            MediaService = mediaService;
            this.wolfAnalytics = wolfAnalytics;
            this.headphoneConnection = headphoneConnection;
            this.lockScreenMediaSettings = lockScreenMediaSettings;
            this.mediaSettings = mediaSettings;
            this.videoPlayerErrorHandler = videoPlayerErrorHandler;
            this.videoBufferService = videoBufferService;
            this.syncService = videoSyncService;

            // A player whose load already failed before this page was built stops the workout
            // runner right away.
            if (this.VideoPlayer?.VideoFailedToLoad == true)
            {
                workoutSettings?.WorkoutContainer?.WorkoutRunner?.StopAsync();
            }

            // Falls back to an empty title when there is no workout, so the lock-screen track text
            // is never null.
            this.VideoTitle.Value = this.workoutSettings?.WorkoutContainer?.Workout?.Title ?? "";
            ShouldShowDebugOverlay.Value = false;
            // The debug bindings and the two-second overlay poll start only if this flag is true
            // at this point.
            if (ShouldShowDebugOverlay.Value)
            {
                PerformDebugBindings = true;
                playerStateSub = Observable.Interval(TimeSpan.FromSeconds(2)).Subscribe(UpdateVideoDebugOverlay);
            }

            // Paired with VideoSessionStopped in Dispose.
            syncService.VideoSessionStarted();
            // Without a monitoring service the seconds argument is null, and string.Format renders
            // a null argument as empty text.
            VideoBufferingDescription.Value = string.Format(AppStrings.video_buffering_explanation, videoBufferService?.MinStartResumeBufferSeconds);
            stateChangeSub?.Dispose();
            // Console state changes drive playback through OnStateChanged; with no active console
            // the subscription stays null and only OnViewShown applies a state.
            stateChangeSub = currentConsoleService?.ActiveConsole?.WhenStateChanged?.SubscribeWithErrorLogging(OnStateChanged);
            // Only true values pass the filter, so a headphone disconnect leaves the volumes as
            // they are.
            headphoneConnectionSub = headphoneConnection.OnConnected.Where(c => c).SubscribeWithErrorLogging(OnHeadphoneDidConnect);
        }

        /// <summary>
        /// The tick count is ignored; the timer fires off the UI thread, so the bound string is set
        /// on the main thread.
        /// </summary>
        private void UpdateVideoDebugOverlay(long s) => InvokeOnMainThread(() => VideoDebugString.Value = VideoPlayer?.GetVideoString());

        /// <summary>
        /// Earlier error and buffer subscriptions are disposed before new ones are made, so showing
        /// the page again does not stack handlers.
        /// </summary>
        public override async Task OnViewShown()
        {
            VideoBufferText.Value = string.Empty;
            videoErrorSub?.Dispose();
            videoErrorSub = VideoPlayer?.VideoErrorOccured?.SubscribeAsyncWithErrorLogging(ex => videoPlayerErrorHandler.HandleVideoPlayerError(ex));
            videoBufferStatusSub?.Dispose();
            videoBufferStatusSub = videoBufferService?.WhenVideoBufferStatusChanged?.SubscribeWithErrorLogging(HandleVideoBufferStatusChange);
            // Without a pre-buffered player the service gets no settings and falls back to the VOD
            // settings, and it polls only when it finds a player itself.
            videoBufferService?.StartVideoBufferMonitoring(VideoPlayer?.CurrentSettingsInfo);
            // Called with no state change, so playback follows the console's latest reported state
            // and catches up on changes made before this page was shown.
            OnStateChanged();
            await base.OnViewShown();
        }

        private void HandleVideoBufferStatusChange(VideoBufferMonitoringService.VideoBufferingStatus status)
        {
            // Reports only a failure that is not still buffering, and only the first one.
            if (!didReportVideoFailedToLoad && status.VideoFailedToLoad && !status.IsBuffering)
            {
                Log.Trace(nameof(Video), "Video failed to load but is not buffering");
                var workout = workoutSettings?.WorkoutContainer?.Workout;
                wolfAnalytics.VideoFailedToLoadInWorkout(workout?.Id, workoutSettings?.WorkoutContainer?.Media?.WorkoutVideo?.Sources?.HlsSource?.SourceUrl);
                didReportVideoFailedToLoad = true;
            }

            // Both values are bound to the UI and are set on the main thread; a null buffer text
            // becomes empty.
            InvokeOnMainThread(() =>
            {

                VideoBufferText.Value = status.BufferText ?? string.Empty;
                ShouldShowLoading.Value = status.IsBuffering;

            });
        }

        private void OnStateChanged(StateChange state = null) => InvokeOnMainThread(() =>
        {
            // A null state change uses the console's latest basic info, and with no console at all
            // the state is Unknown, which takes the pause branch.
            switch (state?.Current ?? currentConsoleService.ActiveConsole?.LatestBasicInfo?.CurrentState ?? Pelrenia.Core.Console.ConsoleState.Unknown)
            {
                case Pelrenia.Core.Console.ConsoleState.Countdown:
                    // During Countdown, playback starts unless the runner's context is already
                    // Countdown; with no container or runner the comparison is null against
                    // Countdown, which differs, so playback starts.
                    if (workoutSettings.WorkoutContainer?.WorkoutRunner?.RunContext.Context != Workout.WorkoutContext.Countdown)
                    {
                        StartPlaying(state);
                    }

                    break;

                case Pelrenia.Core.Console.ConsoleState.Running:
                case Pelrenia.Core.Console.ConsoleState.Workout:
                case Pelrenia.Core.Console.ConsoleState.POST_COUNTDOWN:
                    StartPlaying(state);
                    break;

                // At the end of a workout the video pauses, but a workout with legacy pop music
                // keeps its media track playing.
                case Pelrenia.Core.Console.ConsoleState.EndOfWorkout:
                    VideoPlayer?.Pause(PlayerType.Video);
                    if (MediaService.Music.WorkoutHasLegacyPopMusic)
                    {
                        VideoPlayer?.Play(PlayerType.Media);
                    }
                    break;

                // Every other state, including Unknown, pauses or mutes.
                default:
                    PauseAudioVideoOrMuteIfAppropriate();
                    break;
            }
        });

        private void PauseAudioVideoOrMuteIfAppropriate()
        {
            if (VideoPlayer == null)
            {
                return;
            }

            // For a radio-station mix the video pauses and music is muted rather than paused.
            if (MediaService?.Music?.LegacyMix?.IsRadioStation == true)
            {
                VideoPlayer.Pause(PlayerType.Video);
                VideoPlayer.AudioVolume = 0;
            }
            else
            {
                MediaService?.PauseVideoAndMusic();
            }
        }

        private void StartPlaying(StateChange stateChange)
        {
            // A warm-up means the console moved from Countdown to a running state, e.g. Old =
            // Countdown and Current = Running, and only then is the headphone cap requested.
            var isWarmUp = stateChange != null && stateChange.Old == Pelrenia.Core.Console.ConsoleState.Countdown && stateChange.Current.IsRunningState();
            // Subscribers hear about playback before volumes are set and the media service starts.
            VideoPlayerWillPlay?.OnNext(true);
            ResetPlayerVolumesFromLocalSettings(isWarmUp);
            lockScreenMediaSettings.SetNowPlayingInfo(new LockScreenMediaInfo() { Artist = AppNameString, Track = VideoTitle.Value }, LockScreenMediaType.Video, true);
            MediaService?.Play(stateChange);
        }

        private void ResetPlayerVolumesFromLocalSettings(bool wasWarmingUp)
        {
            SetVolumes(mediaSettings.MusicVolume, mediaSettings.TrainerVolume, wasWarmingUp);
        }

        private void OnHeadphoneDidConnect(bool isConnected)
        {
            InvokeOnMainThread(() =>
            {
                if (VideoPlayer == null)
                {
                    return;
                }

                // Reapplies the player's current volumes, clamped to 0 to 1, with the headphone
                // cap requested, so a newly connected headset is capped at once.
                var musicVolumeSetting = VideoPlayer.AudioVolume.Clamp(0, 1);
                var trainerVolumeSetting = VideoPlayer.VideoVolume.Clamp(0, 1);
                SetVolumes(musicVolumeSetting, trainerVolumeSetting, true);
            });
        }

        private void SetVolumes(float audio, float video, bool isHeadphoneMaxEnabled)
        {
            // With the cap on, any volume above 0.1 becomes 0.1; lower volumes pass through
            // unchanged.
            float GetHeadphoneSafeVolume(float volume) => isHeadphoneMaxEnabled && volume > 0.1f ? 0.1f : volume;

            if (VideoPlayer == null)
            {
                return;
            }

            // The cap takes effect only while headphones are connected, e.g. music 0.5 becomes 0.1
            // with headphones and stays 0.5 without them.
            isHeadphoneMaxEnabled = isHeadphoneMaxEnabled && headphoneConnection.IsConnected();
            var clampedHeadphoneSafeVolume = GetHeadphoneSafeVolume(audio);
            var clampedHeadphoneSafeTrainerVolume = GetHeadphoneSafeVolume(video);
            MediaService.SetMusicVolume(clampedHeadphoneSafeVolume, commit: true);
            MediaService.SetVideoVolume(clampedHeadphoneSafeTrainerVolume, commit: true);

            if (isHeadphoneMaxEnabled)
            {
                // The console gets a 0 to 100 value from the larger of the capped music volume and
                // the player's video volume read after the setters; if that is 0.05 and music is
                // 0.1, the console gets 10.
                var consoleVolume = MathUtils.RoundToNearest(100 * Math.Max(clampedHeadphoneSafeVolume, VideoPlayer.VideoVolume), 1);
                workoutSettings.WorkoutContainer?.InWorkoutSystemVolumeInteractor?.SetConsoleVolume(consoleVolume);
            }
        }

        public override void Dispose()
        {
            // The guard makes repeated Dispose calls do nothing; the flag is set only after the
            // base class has been disposed.
            if (isDisposed)
            {
                return;
            }

            syncService?.VideoSessionStopped();
            stateChangeSub?.Dispose();
            stateChangeSub = null;
            videoErrorSub?.Dispose();
            videoErrorSub = null;
            videoBufferStatusSub?.Dispose();
            videoBufferStatusSub = null;
            // The buffer monitoring service passed into the constructor is disposed here as well.
            videoBufferService?.Dispose();
            playerStateSub?.Dispose();
            playerStateSub = null;
            headphoneConnectionSub?.Dispose();
            headphoneConnectionSub = null;
            base.Dispose();
            isDisposed = true;
        }
    }
}
