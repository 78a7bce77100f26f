/*
 * Plays the pre-buffered workout video and keeps it in step with the treadmill console. The
 * constructor stops the workout if the preloaded video already failed, starts the sync session and
 * subscribes to console state changes; OnViewShown subscribes to player errors and buffer status
 * and applies the current console state. StateChanged maps each console state to play or pause of
 * the video and audio tracks, and on Running starts StartNotifyingPopMix, which polls playback and
 * reports played tracks to the API. A player error reloads the source and seeks back to the last
 * position; Dispose stops the sync session and releases the subscriptions.
 */
using System;
using System.Collections.Generic;
using fenreVio.Api;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using fenreVio.Video;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.FitPro;
using Shire.Core.FitPro.Console;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using Shire.Core.Util.Extensions;
using Wolf.Core.Analytics;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Pelrenia.Core.Console;
using Wolf.Core.Hollywood.Services.VideoBufferMonitoring;
using Wolf.Core.Hollywood.Services.VideoSync;
using Shire.Core.Hollywood;
using Pelrenia.Core.Util;
using static Wolf.Core.Hollywood.Services.VideoBufferMonitoring.VideoBufferMonitoringService;


namespace Wolf.Core.ViewModels.InWorkout.Pages
{
    public class InWorkoutStreamingVideoViewModel : InWorkoutPageViewModel
    {
        /// <summary>
        /// Tolerance, in the units of the player's audio position, used when deciding which pop mix
        /// tracks had already started before reporting began.
        /// </summary>
        private const int VideoConsoleTimeDifferenceSmallGap = 10;
        private const int VideoConsoleTimeDifferenceLargeGap = 20;

        protected readonly IVideoService videoService;
        protected readonly IVideoSyncService syncService;
        private readonly IFenrevioApiService fenrevioApi;
        protected readonly IFeatureFlagManager featureFlagManager;
        private readonly IWolfAnalytics wolfAnalytics;
        protected readonly IVideoBufferMonitoringService videoBufferService;

        protected int VideoErrorDelay = 3;
        public readonly INC<double> VideoBuffer = new NC<double>();
        public readonly INC<string> VideoBufferText = new NC<string>(string.Empty);
        public readonly INC<double> VideoPositionSeconds = new NC<double>();
        public readonly INC<bool> ShouldShowLoading = new NC<bool>();
        public readonly INC<bool> ShouldShowDebugOverlay = new NC<bool>();
        public readonly INC<string> VideoTitle = new NC<string>();

        private readonly Subject<bool> _whenLowBufferSeen = new Subject<bool>();
        public readonly Subject<bool> VideoPlayerWillPlay = new Subject<bool>();

        public string AppNameString => AppStrings.app_name;
        public string VideoBufferingDescription { get; }
        public IObservable<bool> WhenLowBufferSeen => _whenLowBufferSeen;

        public string DebugStringAdditionalData { get; private set; }

        /// <summary>
        /// May be null when no video service was supplied; most uses go through the
        /// null-conditional operator.
        /// </summary>
        public ICombinedAudioVideoPlayer VideoPlayer => videoService?.PreBufferedVideoPlayer;

        /// <summary>
        /// Ensures the failed-to-load analytics event is sent at most once per view model.
        /// </summary>
        bool didReportVideoFailedToLoad;
        private IDisposable videoErrorSub;
        private IDisposable stateChangeSub;
        private IDisposable videoBufferStatusSub;
        /// <summary>
        /// Incremented by each StartNotifyingPopMix call; a running loop exits once it sees a newer
        /// value, so only the latest loop keeps reporting.
        /// </summary>
        private int popMixLoopGeneration;

        public InWorkoutStreamingVideoViewModel(
            ILocalSettings localSettings, 
            IFenrevioApiService fenrevioApi,
            IVideoService videoService, 
            IVideoSyncService videoSyncService,
            IFeatureFlagManager featureFlagManager,
            IWolfAnalytics wolfAnalytics,
            IVideoBufferMonitoringService videoBufferService = null)
            : base(localSettings)
        {
            this.videoService = videoService;
            this.fenrevioApi = fenrevioApi;
            this.featureFlagManager = featureFlagManager;
            this.wolfAnalytics = wolfAnalytics;
            this.videoBufferService = videoBufferService;

            syncService = videoSyncService;

            // If the pre-buffered player already failed to load, the workout runner is stopped
            // before anything else is set up.
            if ((VideoPlayer?.VideoFailedToLoad ?? false) && localSettings != null)
            {
                localSettings.WorkoutContainer?.WorkoutRunner?.Stop();
            }

            VideoTitle.Value = localSettings?.WorkoutContainer?.Workout?.Title ?? "";

            // Paired with VideoSessionStopped in Dispose.
            syncService.VideoSessionStarted();

            // MinStartResumeBufferSeconds is read through the null-conditional operator, so
            // without a buffer service the placeholder is formatted from a null value.
            VideoBufferingDescription = string.Format(AppStrings.video_buffering_explanation, videoBufferService?.MinStartResumeBufferSeconds);

            stateChangeSub?.Dispose();
            // Subscribed once here, unlike the player and buffer subscriptions, which are renewed
            // in OnViewShown.
            stateChangeSub = localSettings.Console?.WhenStateChanged?.SubscribeWithErrorLogging(StateChanged);
        }

        public override async Task OnViewShown()
        {
            VideoBufferText.Value = string.Empty;
            ShouldShowDebugOverlay.Value = featureFlagManager?.IsFeatureEnabled(FeatureFlags.DebugVideo) ?? false;

            // Old subscriptions are disposed before resubscribing so showing the view more than
            // once does not deliver duplicate events.
            videoErrorSub?.Dispose();
            videoErrorSub = VideoPlayer?.VideoErrorOccured?.SubscribeAsyncWithErrorLogging(_ => HandleVideoPlayerError());

            videoBufferStatusSub?.Dispose();
            videoBufferStatusSub = videoBufferService?.WhenVideoBufferStatusChanged?.SubscribeWithErrorLogging(HandleVideoBufferStatusChange);
            videoBufferService?.StartVideoBufferMonitoring();

            // Called without a state so it falls back to the console's latest reported state,
            // syncing playback with what the console is doing now.
            StateChanged();
            await base.OnViewShown();
        }

        private void HandleVideoBufferStatusChange(VideoBufferingStatus status)
        {
            // Reports the analytics event only when the video failed and buffering has stopped,
            // and only the first time.
            if (!didReportVideoFailedToLoad && status.VideoFailedToLoad && !status.IsBuffering)
            {
                Log.Trace("Video", $"Video failed to load but is not buffering");
                var workout = localSettings?.WorkoutContainer?.Workout;
                wolfAnalytics.VideoFailedToLoadInWorkout(workout?.Id, workout?.BrightcoveVideoId);
                didReportVideoFailedToLoad = true;
            }

            VideoBufferText.Value = status.BufferText ?? string.Empty;
            ShouldShowLoading.Value = status.IsBuffering;

            if (ShouldShowDebugOverlay.Value)
            {
                // Only refreshed while the debug overlay is enabled.
                DebugStringAdditionalData = $"\nBuffered Seconds Remaining: {status.BufferedSeconds}";
            }
        }

        protected async Task HandleVideoPlayerError()
        {
            Log.Trace("Video", "An error occurred with the video player, reloading source");
            // Reloads from the player's last known position, or from 0 when there is no player.
            await StartNewLoadSource(VideoPlayer?.LastVideoPositionSeconds ?? 0);
        }

        private async Task StartNewLoadSource(double position)
        {
            Log.Trace("Video", "Kicking off task to reload new source");

            try
            {
                var workout = localSettings?.WorkoutContainer?.Workout;
                if(VideoPlayer != null)
                {
                    // Reloads the same video id with the currently selected playback type and the
                    // workout's audio metadata.
                    await VideoPlayer.StartLoadSource(workout?.BrightcoveVideoId, VideoPlayer.SelectedPlaybackType, workout?.Metadata?.Audio);

                    // Seeks back only if the reload succeeded; any exception is logged and not
                    // rethrown to the error subscription.
                    if (!VideoPlayer.VideoFailedToLoad)
                    {
                        VideoPlayer.SeekTo(position, PlayerType.Both, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("Video", $"Failed to load video after player Error. Exception: {ex.GetBaseException()}");
            }
        }

        void StateChanged(StateChange state = null)
        {
            // A null state means the call came from OnViewShown, so the console's latest basic
            // info supplies the state.
            var consoleState = state?.Current ?? localSettings.Console.LatestBasicInfo.CurrentState;
            switch (consoleState)
            {
                case ConsoleState.Running:
                case ConsoleState.PostMile:
                    // Signals listeners before playback starts; StartNotifyingPopMix is started
                    // without awaiting, so this method returns at once.
                    VideoPlayerWillPlay.OnNext(true);

                    VideoPlayer?.Play(PlayerType.Both);
                    StartNotifyingPopMix();
                    break;
                case ConsoleState.Countdown:
                    break;
                // In Ready the video stays paused, but pop music keeps playing when the workout
                // has it.
                case ConsoleState.Ready:
                    VideoPlayer?.Pause(PlayerType.Video);
                    if (localSettings.WorkoutContainer?.WorkoutHasPopMusic == true)
                    {
                        VideoPlayer?.Play(PlayerType.Audio);
                    }
                    break;
                default:
                    VideoPlayer?.Pause(PlayerType.Both);
                    break;
            }
        }

        public override void Dispose()
        {
            syncService.VideoSessionStopped();

            stateChangeSub?.Dispose();
            stateChangeSub = null;

            videoErrorSub?.Dispose();
            videoErrorSub = null;

            videoBufferStatusSub?.Dispose();
            videoBufferStatusSub = null;

            base.Dispose();
        }

        /// <summary>
        /// Reports the mix as played and then polls for played tracks while the console is Running
        /// and no newer call has begun. A radio-station mix is polled every 3 seconds and a new
        /// track is reported when its id changes; a regular mix is checked every second against the
        /// audio position.
        /// </summary>
        protected async Task StartNotifyingPopMix()
        {
            var generation = ++popMixLoopGeneration;
            var popMix = localSettings?.WorkoutContainer?.RecommendedPopMix;
            if (popMix == null)
            {
                return;
            }

            Mix.NotifyMixPlayed(fenrevioApi, popMix.Id);

            if (popMix.IsRadioStation)
            {
                Track lastPlayedTrack = null;
                Log.Trace("Updating","Starting to update API with radio station tracks.");
                // The loop ends as soon as the console leaves Running or another call bumps
                // popMixLoopGeneration, so a resume after pause starts a fresh loop and the old
                // one stops.
                while (generation == popMixLoopGeneration && localSettings.Console?.LatestBasicInfo.CurrentState == ConsoleState.Running)
                {
                    try
                    {
                        var status = await Mix.GetMixStatus(fenrevioApi, popMix.Id);

                        if (status != null)
                        {
                            // Reports only when the station's current track id differs from the
                            // one last reported, so a track is not sent again on every poll.
                            if (lastPlayedTrack == null || lastPlayedTrack.Id != status.Id)
                            {
                                lastPlayedTrack = status;
                                MixTrack.NotifyMixTrackPlayed(fenrevioApi, status.Id);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Video", $"Failed to update radio station track. Exception: {ex.GetBaseException()}");
                    }

                    await Task.Delay(3000);
                }
            }
            else
            {
                Log.Trace("Updating","Starting to update API with pop mix tracks.");
                // Before polling, tracks that started well before the current audio position are
                // marked as played without being reported. With audio at 125, a track at 110 gives
                // 120 < 125 and is skipped, while a track at 118 gives 128 and is reported in the
                // loop since 125 >= 118.
                var tracksIdsPlayed = new List<string>();

                try
                {
                    foreach (var track in popMix.Tracks)
                    {
                        if (track.Track != null && track.At + VideoConsoleTimeDifferenceSmallGap < Convert.ToInt32(VideoPlayer.AudioPosition))
                        {
                            tracksIdsPlayed.Add(track.Track.Id);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Error("Video", $"Failed to read pop mix audio position. Exception: {ex.GetBaseException()}");
                }


                while (generation == popMixLoopGeneration && localSettings.Console?.LatestBasicInfo.CurrentState == ConsoleState.Running)
                {
                    try
                    {
                        foreach (var track in popMix.Tracks)
                        {
                            if(track.Track != null)
                            {
                                // A track counts as played once the audio position reaches its
                                // start; the id list keeps each track reported only once.
                                if (Convert.ToInt32(VideoPlayer.AudioPosition) >= track.At)
                                {
                                    if (!tracksIdsPlayed.Contains(track.Track.Id))
                                    {
                                        tracksIdsPlayed.Add(track.Track.Id);
                                        MixTrack.NotifyMixTrackPlayed(fenrevioApi, track.Track.Id);
                                    }
                                }
                            }
                            else
                            {
                                Log.Error("Video","Pop mix track existed in list, but data object was null.");
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Video", $"Failed to update pop mix tracks. Exception: {ex.GetBaseException()}");
                    }

                    // Errors inside a pass are logged and the loop keeps polling after the delay.
                    await Task.Delay(1000);
                }
            }

        }
    }
}
