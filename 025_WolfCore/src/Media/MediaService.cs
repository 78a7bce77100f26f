/*
 * Coordinates video and music playback and volumes for a workout, using FeedFm for music when
 * Music.IsUsingFeedFMService is true and otherwise the pre-buffered video player's separate audio
 * track. SetWorkoutVideo stores the video and, behind a feature flag, computes
 * Music.WorkoutRegions from the video's music time ranges. SetUpVideoMusicRegionHandlers then
 * feeds every video position change to Music, and HandleAudioServicePlaybackChanges adjusts FeedFm
 * on each console state change. The volume setters do nothing while audio focus is locked. Cleanup
 * resets the per-workout state, and the constructor hands Music callbacks for re-applying volumes.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using fenreVio.Mathematics;
using fenreVio.Video;
using Newtonsoft.Json;
using Shire.Core.Extensions;
using Shire.Core.Hollywood;
using Shire.Core.Music.FeedFm;
using Shire.Core.Services;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Util;
using Wolf.Core.Analytics;
using Wolf.Core.Media.Analytics;
using Wolf.Core.Media.Services;
using Wolf.Core.Music;
using Wolf.Core.Music.FeedFm;
using Wolf.Core.Services;
using Wolf.Core.Services.MainThread;
using Shire.Core.FitPro.Console;

namespace Wolf.Core.Media
{
    public class MediaService : IMediaService
    {
        private readonly IWolfAnalytics wolfAnalytics;
        private readonly ICurrentConsoleService currentConsoleService;
        private readonly IWorkoutSettings workoutSettings;
        private readonly IMainThreadService mainThreadService;
        private readonly IMediaSettings mediaSettings;
        private readonly IFeedFmAnalyticsService feedFmAnalyticsService;
        private readonly IFeedFmMuteDisablingService feedFmMuteDisablingService;

        /// <summary>
        /// Created by SetUpVideoMusicRegionHandlers and disposed before each resubscribe and in
        /// Cleanup, so at most one position subscription is live.
        /// </summary>
        private IDisposable workoutTimeChangedMusicRegionSub;
        /// <summary>
        /// Set when FeedFm was silenced because playback began inside a video music region; reset
        /// by Cleanup.
        /// </summary>
        private bool musicWasInitializingWhenWarmupEnded;
        /// <summary>
        /// While true, SetVideoVolume and SetMusicVolume return without touching players or
        /// settings; only LockAudioFocus changes it.
        /// </summary>
        private bool audioFocusLocked;
        
        /// <summary>
        /// Falls back to default(ConsoleState) when there is no active console or no basic info
        /// yet, so callers need no null checks.
        /// </summary>
        protected ConsoleState CurrentConsoleState => currentConsoleService.ActiveConsole?.LatestBasicInfo?.CurrentState ?? default;
        
        public MediaService(IVideoService video, IMusicService music, IWolfAnalytics wolfAnalytics, ICurrentConsoleService currentConsoleService,
            IWorkoutSettings workoutSettings, IMainThreadService mainThreadService, IMediaSettings mediaSettings, IFeedFmAnalyticsService feedFmAnalyticsService,
            IFeedFmMuteDisablingService feedFmMuteDisablingService)
        {
            this.wolfAnalytics = wolfAnalytics;
            this.currentConsoleService = currentConsoleService;
            this.workoutSettings = workoutSettings;
            this.mainThreadService = mainThreadService;
            this.mediaSettings = mediaSettings;
            this.feedFmAnalyticsService = feedFmAnalyticsService;
            this.feedFmMuteDisablingService = feedFmMuteDisablingService;

            Video = video;
            Music = music;

            // The Task-returning wrappers do their work synchronously and return an already
            // completed task.
            Music.VolumeControl = new VolumeControlBehavior(UpdatePlayerVolumesFromSettingsTask, UpdateAudioServicePlayerToAppropriateVolumeTask);
        }

        public IVideoService Video { get; }
        public IMusicService Music { get; }

        /// <summary>
        /// Saved music volume is a 0..1 float truncated to a percent, e.g. 0.456 gives 45; used for
        /// analytics and for detecting mute transitions.
        /// </summary>
        private int LastMusicVolumeAsInt => (int) (mediaSettings.MusicVolume * 100);

        public WorkoutVideo WorkoutVideo { get; protected set; }

        /// <summary>
        /// True only if the workout has started, the video has music regions, WorkoutRegions
        /// reports some, a player exists, its position is inside a range, the trainer volume is at
        /// least 0.001 and the console is running. The checks short-circuit left to right, so later
        /// ones are skipped once one fails.
        /// </summary>
        public bool IsVideoCurrentlyInsideMusicRegion =>
            workoutSettings?.WorkoutContainer?.WorkoutRunner?.HasStartedWorkout == true &&
            WorkoutVideo?.VideoMusicRegions != null &&
            this.Music.WorkoutRegions.ContainsMusicRegions &&
            Video.PreBufferedVideoPlayer != null &&
            WorkoutVideo.IsTimeWithinAnyVideoMusicRange(Video.PreBufferedVideoPlayer.VideoPositionSeconds) &&
            Video.PreBufferedVideoPlayer.VideoVolume >= 0.001 &&
            CurrentConsoleState.IsRunningState();

        /// <summary>
        /// Installs the mute-disabling behavior only when that service exists and is enabled;
        /// otherwise the mute hooks in SetMusicVolume stay inactive.
        /// </summary>
        public void AdditionalInitializationForWorkout() {
            if (feedFmMuteDisablingService?.IsEnabled == true) {
                Music.MusicVolumeMutedBehavior = feedFmMuteDisablingService.GetMusicVolumeMutedBehavior();
            }
        }
        
        /// <summary>
        /// Disposes the position subscription and the mute behavior before nulling them, so nothing
        /// from one workout keeps firing into the next.
        /// </summary>
        public void Cleanup() {
            Log.Trace("Workout", "MediaService - Cleanup()");

            WorkoutVideo = null;

            workoutTimeChangedMusicRegionSub?.Dispose();
            workoutTimeChangedMusicRegionSub = null;

            musicWasInitializingWhenWarmupEnded = false;

            Music.MusicVolumeMutedBehavior?.Dispose();
            Music.MusicVolumeMutedBehavior = null;
        }

        /// <summary>
        /// WorkoutRegions is reset to all-false first, so a null video, an unregistered
        /// IFeatureFlagManager or a disabled flag all leave music regions treated as absent.
        /// </summary>
        public void SetWorkoutVideo(Workout workout, WorkoutVideo workoutVideo) {
            WorkoutVideo = workoutVideo;
            Music.WorkoutRegions = new WorkoutMusicRegions {
                ContainsMusicRegions = false,
                BeginsWithMusicRegion = false,
                IsEntirelyWithinMusicRegion = false,
            };

            fenreVio.Logger.Log.Trace("Workout", $"WorkoutVideo value updated: {(workoutVideo == null ? "<null>" : JsonConvert.SerializeObject(workoutVideo))}");

            if (workoutVideo != null &&
                MvvmCross.Platform.Mvx.TryResolve(out IFeatureFlagManager flagManager)) {
                if (flagManager.IsFeatureEnabled(FeatureFlags.WolfFeedFMIntroOutro, false)) {
                    UpdateWorkoutVideoMusicRegions(workout);

                    fenreVio.Logger.Log.Trace("Workout", $"{nameof(Music.WorkoutRegions.ContainsMusicRegions)}: {Music.WorkoutRegions.ContainsMusicRegions}");
                    fenreVio.Logger.Log.Trace("Workout", $"{nameof(Music.WorkoutRegions.BeginsWithMusicRegion)}: {Music.WorkoutRegions.BeginsWithMusicRegion}");
                    fenreVio.Logger.Log.Trace("Workout", $"{nameof(Music.WorkoutRegions.IsEntirelyWithinMusicRegion)}: {Music.WorkoutRegions.IsEntirelyWithinMusicRegion}");
                }
                else {
                    fenreVio.Logger.Log.Trace("Workout", $"Feature flag \"{FeatureFlags.WolfFeedFMIntroOutro.GetLaunchDarklyKey()}\" is not enabled. Video music regions will be ignored.");
                }
            }
        }

        /// <summary>
        /// Workouts that FeedFmNativeStationService reports as not applicable for music get all
        /// three region flags set to true, as if the whole workout were one music region.
        /// </summary>
        private void UpdateWorkoutVideoMusicRegions(Workout workout) {
            if (FeedFmNativeStationService.WorkoutNotApplicableForMusic(workout)) {
                Music.WorkoutRegions = new WorkoutMusicRegions {
                    ContainsMusicRegions = true,
                    BeginsWithMusicRegion = true,
                    IsEntirelyWithinMusicRegion = true
                };
                return;
            }
            
            // Null video, null region list or an empty collapsed list all yield all-false.
            // Example: in a 600-second Seconds-target workout with one region 3..596,
            // BeginsWithMusicRegion is true (3 <= 6) and IsEntirelyWithinMusicRegion is true (596
            // >= 600 - 6); with a region 10..600 both are false.
            var collapsedMusicRegions = WorkoutVideo?.VideoMusicRegions?.CollapseValidVideoMusicRegions();
            if (collapsedMusicRegions == null || collapsedMusicRegions.Count < 1) {
                Music.WorkoutRegions = new WorkoutMusicRegions {
                    ContainsMusicRegions = false,
                    BeginsWithMusicRegion = false,
                    IsEntirelyWithinMusicRegion = false
                };
                return;
            }
                
            // feed.fm guarantees a 6-second in/out with each music region
            Music.WorkoutRegions = new WorkoutMusicRegions {
                BeginsWithMusicRegion = collapsedMusicRegions.Any(x => x.Start <= 6),
                ContainsMusicRegions = collapsedMusicRegions.Count > 0,
                IsEntirelyWithinMusicRegion = workout?.Target == Workout.TargetType.Seconds && collapsedMusicRegions.Any(x => x.Start <= 6 && x.End >= workout.TargetValue - 6),
            };
        }

        /// <summary>
        /// Stops only the music source: FeedFm when in use, otherwise just the player's audio track
        /// while video keeps playing. The user stop is reported to FeedFm analytics either way.
        /// </summary>
        public void StopMusic() {
            Workout workout = workoutSettings.WorkoutContainer.Workout;
            if (Music.IsUsingFeedFMService)
            {
                Music.FeedFm?.Stop();
            }
            else
            {
                Video.PreBufferedVideoPlayer?.Stop(PlayerType.Audio);
            }
            
            feedFmAnalyticsService.HandleUserStartedStoppedMusic(false);
        }

        /// <summary>
        /// Starts music from whichever source is active; the user start is reported to analytics
        /// regardless of the branch taken.
        /// </summary>
        public void PlayMusic()
        {
            if (Music.IsUsingFeedFMService)
            {
                Music.PlayAudioServicePlayerIfEnabled();
            }
            else
            {
                Video.PreBufferedVideoPlayer?.Play(PlayerType.Audio);
            }
            
            feedFmAnalyticsService.HandleUserStartedStoppedMusic(true);

            // Log track as muted at play time to record more precise track volume in analytics logs
            if (LastMusicVolumeAsInt == 0) {
                // Starting playback at 0% logs MusicMuted, so a track that plays silently is
                // recorded as muted.
                wolfAnalytics.InWorkoutMusicAction(workoutSettings.WorkoutContainer.Workout, AudioPlayerAction.MusicMuted, Music.ActivePlayerType, LastMusicVolumeAsInt, workoutSettings.WorkoutContainer.WorkoutRunner.WolfGeneratedId);
            }
        }

        /// <summary>
        /// Clamps to 0..1 (1.4 becomes 1, -0.2 becomes 0), sets the trainer track if a player
        /// exists and always saves to settings, passing commit through.
        /// </summary>
        public void SetVideoVolume(float volume, bool commit = true) {
            if (audioFocusLocked) {
                return;
            }
            
            volume = MathUtils.Clamp(volume, 0f, 1f);

            if (Video?.PreBufferedVideoPlayer != null) {
                Video.PreBufferedVideoPlayer.VideoVolume = volume;
            }
            
            mediaSettings.UpdateTrainerVolume(volume, commit);
        }

        /// <summary>
        /// Mute transitions are found by comparing the new percent with the saved one, so settings
        /// must be updated only at the end, after these checks.
        /// </summary>
        public void SetMusicVolume(float volume, bool commit = true) {
            if (audioFocusLocked) {
                return;
            }
            
            volume = MathUtils.Clamp(volume, 0f, 1f);
            var volumeAsInt = (int) (volume * 100);
            // Muting: the new volume is effectively 0 and the saved percent was not already 0.
            // E.g. saved 0.3 then 0 pauses via the mute behavior and logs MusicMuted with 30, the
            // volume before muting.
            if (volume < float.Epsilon && volumeAsInt != LastMusicVolumeAsInt) {
                Music.MusicVolumeMutedBehavior?.PauseOnMute();
                wolfAnalytics.InWorkoutMusicAction(workoutSettings.WorkoutContainer.Workout, AudioPlayerAction.MusicMuted, Music.ActivePlayerType, LastMusicVolumeAsInt, workoutSettings.WorkoutContainer.WorkoutRunner.WolfGeneratedId);
            }
            else if (volumeAsInt != LastMusicVolumeAsInt && LastMusicVolumeAsInt == 0) {
                Music.MusicVolumeMutedBehavior?.PlayOnUnmute();
            }

            // FeedFm gets the volume when it is the music source, otherwise the player's separate
            // audio track does.
            if (Music.IsUsingFeedFMService) {
                Music.FeedFm?.SetVolume(volume);
            }
            else if (Video.PreBufferedVideoPlayer != null) {
                Video.PreBufferedVideoPlayer.AudioVolume = volume;
            }
            
            mediaSettings.UpdateMusicVolume(volume, commit);
        }

        /// <summary>
        /// Locking forces trainer and music outputs to lockVolume (0 when null) without saving it,
        /// then blocks the setters. Unlocking clears the flag first, because
        /// UpdatePlayerVolumesFromSettings goes through those setters and would otherwise be
        /// ignored.
        /// </summary>
        public void LockAudioFocus(bool locked, float? lockVolume = null) {
            if (!locked) {
                audioFocusLocked = false;
                UpdatePlayerVolumesFromSettings();
                return;
            }

            float volume = lockVolume ?? 0;
            if (Video?.PreBufferedVideoPlayer != null) {
                Video.PreBufferedVideoPlayer.VideoVolume = volume;
            }
            
            if (Music.IsUsingFeedFMService) {
                Music.FeedFm?.SetVolume(volume);
            }
            else if (Video?.PreBufferedVideoPlayer != null) {
                Video.PreBufferedVideoPlayer.AudioVolume = volume;
            }
            
            audioFocusLocked = true;
        }

        /// <summary>
        /// With FeedFm, video and FeedFm are paused separately; otherwise one AudioVideo pause
        /// covers both tracks. A Paused event is logged with the current volume percent.
        /// </summary>
        public void PauseVideoAndMusic() {
            if (Music.IsUsingFeedFMService) {
                Video.PreBufferedVideoPlayer?.Pause(PlayerType.Video);
                Music.FeedFm?.Pause();
            }
            else {
                Video.PreBufferedVideoPlayer?.Pause(PlayerType.AudioVideo);
            }

            wolfAnalytics.InWorkoutMusicAction(workoutSettings.WorkoutContainer.Workout, AudioPlayerAction.Paused, Music.ActivePlayerType, LastMusicVolumeAsInt, workoutSettings.WorkoutContainer.WorkoutRunner.WolfGeneratedId);
        }

        /// <summary>
        /// comingFromPauseOrResume is true only for a Paused to running transition;
        /// Music.ShouldWorkoutStartWithFeedFm combines it with region state. Without FeedFm the
        /// music and video always start together.
        /// </summary>
        public void Play(StateChange stateChange = null) {
            bool comingFromPauseOrResume = stateChange?.Old == ConsoleState.Paused && stateChange.Current.IsRunningState();
            bool beginsWithMusicRegion = Music.WorkoutRegions.BeginsWithMusicRegion;
            var playFeedFm = Music.ShouldWorkoutStartWithFeedFm(comingFromPauseOrResume, beginsWithMusicRegion, IsVideoCurrentlyInsideMusicRegion);
            
            if (playFeedFm || !Music.IsUsingFeedFMService) {
                // When the new state is Paused and the station is trainer-select, only video is
                // started.
                if (stateChange?.Current == ConsoleState.Paused && Music.CurrentStationIsTrainerSelect) {
                    Video.PreBufferedVideoPlayer?.Play(PlayerType.Video);
                }
                else {
                    PlayVideoAndMusic();
                }
            }
            else {
                // FeedFm is in use but should not start now, so only the video plays and music is
                // left as it is.
                Video.PreBufferedVideoPlayer?.Play(PlayerType.Video);
            }
        }

        /// <summary>
        /// With FeedFm the player plays only video and FeedFm supplies music; otherwise the player
        /// plays its own audio and video tracks together.
        /// </summary>
        public void PlayVideoAndMusic() {
            if (Music.IsUsingFeedFMService) {
                Video.PreBufferedVideoPlayer?.Play(PlayerType.Video);
                Music.PlayAudioServicePlayerIfEnabled();
            }
            else {
                Video.PreBufferedVideoPlayer?.Play(PlayerType.AudioVideo);
            }
        }

        /// <summary>
        /// Music is applied before trainer volume; both are no-ops while audio focus is locked.
        /// </summary>
        public void UpdatePlayerVolumesFromSettings() {
            SetMusicVolume(mediaSettings.MusicVolume);
            SetVideoVolume(mediaSettings.TrainerVolume);
        }

        private Task UpdateAudioServicePlayerToAppropriateVolumeTask() {
            UpdateAudioServicePlayerToAppropriateVolume();
            return Task.CompletedTask;
        }
        
        /// <summary>
        /// Returns early without a player or without music regions, so call it after
        /// SetWorkoutVideo has computed them. Calling it again replaces the previous subscription
        /// instead of adding another.
        /// </summary>
        public void SetUpVideoMusicRegionHandlers() {
            if (Video?.PreBufferedVideoPlayer == null || !this.Music.WorkoutRegions.ContainsMusicRegions) {
                return;
            }

            workoutTimeChangedMusicRegionSub?.Dispose();
            // Each position change re-evaluates IsVideoCurrentlyInsideMusicRegion and passes the
            // result to Music.
            workoutTimeChangedMusicRegionSub = Video.PreBufferedVideoPlayer.WhenVideoPositionSecondsChanged.SubscribeWithErrorLogging(_ => {
                HandleVideoPositionTimeChanged();
            });
        }

        /// <summary>
        /// Sets FeedFm straight to the saved volume, bypassing SetMusicVolume, so neither the focus
        /// lock nor mute transitions apply.
        /// </summary>
        public void UpdateAudioServicePlayerToAppropriateVolume() {
            Music.FeedFm?.SetVolume(mediaSettings.MusicVolume);
        }
        
        private void HandleVideoPositionTimeChanged() {
            Music.HandleVideoPositionTimeChanged(IsVideoCurrentlyInsideMusicRegion);
        }

        private Task UpdatePlayerVolumesFromSettingsTask() {
            UpdatePlayerVolumesFromSettings();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Re-applies saved volumes first (skipped while focus is locked), then, when FeedFm
        /// exists, decides its playback by state.
        /// </summary>
        public void HandleAudioServicePlaybackChanges(ConsoleState state) {
            UpdatePlayerVolumesFromSettings();

            if (Music.FeedFm == null) {
                return;
            }
            
            switch (state) {
                case ConsoleState.Running:
                case ConsoleState.Completed: {
                    // If the video is already inside a region, FeedFm is not paused and music has
                    // never played, its volume goes to 0 so the first start is silent. Music then
                    // pauses while in a region unless the user started it there.
                    bool insideVideoMusicRegion = IsVideoCurrentlyInsideMusicRegion;
                    if (insideVideoMusicRegion && Music.FeedFm.ActiveState != AudioPlayerState.Paused && !Music.HasStartedPlayingMusic) {
                        PreventInitialPlaybackInVideoMusicRegion();
                    }
                    
                    Music.InsideVideoMusicRegion = insideVideoMusicRegion;
                    Music.PauseOrPlayMusicBasedOnInsideVideoMusicRegion(insideVideoMusicRegion && !Music.UserStartedMusicDuringMusicRegion);
                }
                    break;
                // Warm-up and cool-down never count as inside a region; FeedFm plays unless
                // playback was disabled, for example by muting with the mute-disabling behavior
                // active.
                case ConsoleState.WarmUp:
                case ConsoleState.CoolDown:
                    Music.InsideVideoMusicRegion = false;

                    if (mediaSettings?.HasDisabledFeedFmPlayback == true) {
                        Music.FeedFm.Pause();
                    }
                    else {
                        Music.PlayWorkoutAudioServicePlayerIfEnabled();
                    }
                    break;
                case ConsoleState.Paused:
                    Music.FeedFm?.Pause();
                    break;
                // Any other state clears the in-region flag and pauses FeedFm.
                default:
                    Music.InsideVideoMusicRegion = false;
                    Music.FeedFm?.Pause();
                    break;
            }
        }

        /// <summary>
        /// Silences FeedFm without changing saved settings; a later
        /// UpdateAudioServicePlayerToAppropriateVolume, or UpdatePlayerVolumesFromSettings when
        /// FeedFm is the source, restores the saved volume.
        /// </summary>
        private void PreventInitialPlaybackInVideoMusicRegion() {
            musicWasInitializingWhenWarmupEnded = true;
            Music.FeedFm?.SetVolume(0f);
        }

        /// <summary>
        /// Warm-up and cool-down give true; running states give true unless the position is inside
        /// a music range, and a null WorkoutVideo also gives true; any other state gives false. The
        /// position is read on the main thread and reads as 0 without a player.
        /// </summary>
        public async Task<bool> ShouldMusicStartAutomaticallyAsync() {
            var consoleState = currentConsoleService.ActiveConsole?.LatestBasicInfo?.CurrentState ?? default;
            if (consoleState == ConsoleState.WarmUp || consoleState == ConsoleState.CoolDown) {
                return true;
            }

            if (consoleState.IsRunningState()) {
                double position = await mainThreadService.InvokeOnMainThreadAsync(() => Video?.PreBufferedVideoPlayer?.VideoPositionSeconds ?? 0);
                return WorkoutVideo?.IsTimeWithinAnyVideoMusicRange(position) != true;
            }

            return false;
        }
    }
}
