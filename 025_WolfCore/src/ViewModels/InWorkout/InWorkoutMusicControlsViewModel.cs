/*
 * Drives the in-workout volume panel. The music and trainer sliders set the audio and video
 * volumes of the pre-buffered player and are saved to local settings. On built-in consoles, a
 * system slider sends rounded volume values to the equipment console. A track label shows the
 * music playing at the current audio position. Init must run first: it starts a one-second tick
 * and a music-info subscription that both refresh the track label, and on built-in consoles it
 * copies console volume changes into SystemVolume. A tablet-only three-second timer, restarted
 * when the view is shown and on volume activity, closes the view, and closing disposes all four
 * subscriptions.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using fenreVio.Mathematics;
using fenreVio.Video;
using Shire.Core.Extensions;
using Shire.Core.FitPro.Console;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services;
using MvvmCross.FieldBinding;
using Wolf.Core.Resources;
using Shire.Core.Util.Extensions;
using fenreVio.Logger;
using Wolf.Core.Services;
using Shire.Core.FitPro.Equipment.DataObjects;
using fenreVio.Api.DataObjects;
using Pelrenia.Core.Console;
using Shire.Core.Hollywood;
using Pelrenia.Core.Util;

namespace Wolf.Core.ViewModels.InWorkout
{
    public class InWorkoutMusicControlsViewModel : BaseViewModel
    {
        /// <summary>
        /// Log tag for failed track lookups.
        /// </summary>
        private const string Tag = "Music";
        readonly IVideoService videoService;
        IDisposable musicTracksLoadedSub;
        IDisposable timerTickSub;
        bool hasLoaded;
        bool hasSetInitialMusicVolume;
        IDisposable dismissTimerSub;
        IDisposable systemVolumeSub;
        /// <summary>
        /// True between the first slider move and SystemVolumeReleased. While it is set, console
        /// volume reports and rounded writes do not overwrite SystemVolume, so the thumb stays
        /// under the finger.
        /// </summary>
        bool isUserSlidingSystemVolume;
        /// <summary>
        /// Step, on the console's 0 to 100 scale, that system volume values are rounded to. It is
        /// also the smallest change worth sending unless forced.
        /// </summary>
        const int MinSystemVolumeChange = 10;
        /// <summary>
        /// Time of the last volume write sent to the console. It starts at construction, so an
        /// unforced slider change within 200 ms of construction is dropped.
        /// </summary>
        DateTime lastSystemVolumeTouchTime = DateTime.UtcNow;
        /// <summary>
        /// Idle time in seconds before UpdateDismissSub closes the view on tablets.
        /// </summary>
        private const int SecondsToKeepAliveAfterInteraction = 3;

        /// <summary>
        /// Null when no video service was injected, so every player write below is guarded.
        /// </summary>
        ICombinedAudioVideoPlayer AVPlayer => videoService?.PreBufferedVideoPlayer;

        public readonly INC<float> MusicVolume = new NC<float>();
        public readonly INC<float> TrainerVolume = new NC<float>();
        public readonly INC<float> SystemVolume = new NC<float>();
        /// <summary>
        /// Raw slider input. It is kept apart from SystemVolume so that console reports and user
        /// drags can be told apart.
        /// </summary>
        public readonly INC<float> SystemVolumeFromSlider = new NC<float>();
        public readonly INC<bool> ShowMusicVolume = new NC<bool>();
        public readonly INC<bool> ShowTrainerVolume = new NC<bool>();
        public readonly INC<bool> ShowSystemVolume = new NC<bool>();
        public readonly INC<bool> ShowTrackInfo = new NC<bool>();
        public readonly INC<bool> TrackInfoLoading = new NC<bool>();
        public readonly INC<string> Album = new NC<string>();

        /// <summary>
        /// Stock tracks set Album to empty, so this is false for them.
        /// </summary>
        [DependsOn(nameof(Album))]
        public bool IsAlbumValid => !string.IsNullOrWhiteSpace(Album.Value);


        public readonly INC<string> Artist = new NC<string>();
        public readonly INC<string> Song = new NC<string>();

        public InWorkoutMusicControlsViewModel(ILocalSettings localSettings, IVideoService videoService = null) : base(localSettings)
        {
            this.videoService = videoService;
        }

        public async Task Init()
        {
            await Task.Run(() =>
            {
                // Subscribe to loaded music tracks
                musicTracksLoadedSub?.Dispose();

                // Music info changes may switch whether the workout has music, so the music
                // slider's visibility is rechecked before the label is reloaded.
                musicTracksLoadedSub = localSettings.WorkoutContainer?.MusicInfoService?.WhenMusicInfoChanged?.SubscribeAsyncWithErrorLogging(async _ =>
                {
                    UpdateMusicVolumeAvailability();
                    await UpdateMusicTrackInfo();
                });

                // Subscribe to tick timer
                timerTickSub?.Dispose();
                // Polls the track each second because the playing track changes with audio
                // position without any event.
                timerTickSub = Observable.Interval(TimeSpan.FromSeconds(1), intervalScheduler).SubscribeAsyncWithErrorLogging(async _ =>
                {
                    await UpdateMusicTrackInfo();
                });

                // Both player volumes are zeroed first. The trainer volume is restored just below,
                // but the audio volume stays at 0 unless the workout has music and
                // UpdateMusicVolumeAvailability restores it.
                if (AVPlayer != null)
                {
                    AVPlayer.AudioVolume = 0;
                    AVPlayer.VideoVolume = 0;
                }

                TrainerVolume.Value = localSettings.LastTrainerVolume;
                TrainerVolumeChanged();

                UpdateMusicVolumeAvailability();
                // The trainer slider only appears for video workouts whose console is not in the
                // Stop state.
                ShowTrainerVolume.Value = localSettings.WorkoutContainer?.Workout?.IsVideoWorkout() == true && localSettings.WorkoutContainer.Console?.LatestBasicInfo?.CurrentState != ConsoleState.Stop;


                // Started without awaiting, so Init does not wait for the first lookup; before the
                // workout has started it returns at once.
                Task.Run(UpdateMusicTrackInfo); // Load current track right away

                if (this.localSettings.IsBuiltIn)
                {
                    ShowSystemVolume.Value = true;
                    // The console reports 0 to 100 and the slider uses 0 to 1, e.g. 70 becomes
                    // 0.7. A missing value gives 0.
                    this.SystemVolume.Value = (localSettings.WorkoutContainer?.Console?.LatestBasicInfo?.Volume ?? 0) / 100.0f;
                    this.systemVolumeSub = localSettings.WorkoutContainer?.Console?.WhenMetricChanged.Where(x => x.Metric == MetricChange.MetricType.Volume).SubscribeWithErrorLogging(x =>
                    {
                        // Console reports are ignored for display while the user drags, but the
                        // dismiss timer is still restarted.
                        if (!this.isUserSlidingSystemVolume)
                        {
                            var roundedVolume = MathUtils.RoundToNearest(x.Current, MinSystemVolumeChange);
                            this.SystemVolume.Value = Convert.ToSingle(roundedVolume / 100.0);
                        }
                        UpdateDismissSub();
                    });
                }
            });
        }

        public override Task OnViewShown()
        {
            UpdateDismissSub();
            return base.OnViewShown();
        }

        protected override void DoClose()
        {
            base.DoClose();
            Dispose();
        }

        /// <summary>
        /// The subscription fields are nulled so a second Dispose, as after DoClose, skips them.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            musicTracksLoadedSub?.Dispose();
            musicTracksLoadedSub = null;

            timerTickSub?.Dispose();
            timerTickSub = null;

            this.dismissTimerSub?.Dispose();
            this.dismissTimerSub = null;

            this.systemVolumeSub?.Dispose();
            this.systemVolumeSub = null;
        }

        /// <summary>
        /// Clamps to 0 to 1, saves the value as the next session's default and applies it to the
        /// player's audio track.
        /// </summary>
        [DependsOn(nameof(MusicVolume))]
        void MusicVolumeChanged()
        {
            var adjustedVolume = MathUtils.Clamp(MusicVolume.Value, 0.0f, 1.0f);
            localSettings.LastMusicVolume = adjustedVolume;
            if (AVPlayer != null)
            {
                AVPlayer.AudioVolume = adjustedVolume;
            }
        }

        /// <summary>
        /// Same as MusicVolumeChanged but for the player's video track, which carries the trainer.
        /// </summary>
        [DependsOn(nameof(TrainerVolume))]
        void TrainerVolumeChanged()
        {
            var adjustedVolume = MathUtils.Clamp(TrainerVolume.Value, 0.0f, 1.0f);
            localSettings.LastTrainerVolume = adjustedVolume;
            if (AVPlayer != null)
            {
                AVPlayer.VideoVolume = adjustedVolume;
            }
        }

        /// <summary>
        /// Forces one final write that ignores both the 200 ms throttle and the minimum-change
        /// check. Because sliding is now false, SystemVolume then snaps to the rounded value sent.
        /// </summary>
        public void SystemVolumeReleased()
        {
            this.isUserSlidingSystemVolume = false;
            UpdateSystemVolume(force: true);
        }

        /// <summary>
        /// Marks a drag in progress and mirrors the raw value, for example 0.47, into SystemVolume
        /// before an unforced write attempt.
        /// </summary>
        [DependsOn(nameof(SystemVolumeFromSlider))]
        void SystemVolumeFromSliderChanged()
        {
            this.isUserSlidingSystemVolume = true;
            this.SystemVolume.Value = this.SystemVolumeFromSlider.Value;
            UpdateSystemVolume(force: false);
        }

        /// <summary>
        /// Turns SystemVolume into a console value by multiplying it by 100, so 0.47 becomes 47
        /// before rounding to the step. Unless force is set, it skips the write when the last write
        /// was under 200 ms ago, or when the rounded value is less than one step from the console's
        /// rounded current volume.
        /// </summary>
        void UpdateSystemVolume(bool force = false)
        {
            UpdateDismissSub();
            var now = DateTime.UtcNow;
            if (now - lastSystemVolumeTouchTime < TimeSpan.FromMilliseconds(200) && !force)
            {
                return;
            }                

            var rounded = MathUtils.RoundToNearest(this.SystemVolume.Value * 100, MinSystemVolumeChange);
            var current = MathUtils.RoundToNearest(this.localSettings.Console.LatestBasicInfo.Volume, MinSystemVolumeChange);
            if (Math.Abs(rounded - current) < MinSystemVolumeChange && !force) // Let's not update the volume too much or else we can cause BLE EEPROM write fails.
            {
                return;
            }

            // The throttle clock only advances when a write is actually sent.
            this.lastSystemVolumeTouchTime = now;
            this.localSettings.Console.EquipmentConsole.SetVolume(rounded);

            if (!this.isUserSlidingSystemVolume)
            {
                this.SystemVolume.Value = Convert.ToSingle(rounded / 100.0);
            }                

        }

        /// <summary>
        /// Does nothing until the workout has started and both the music service and the player
        /// exist. Looks up the track for the current audio position and copies its details into the
        /// label properties.
        /// </summary>
        private async Task UpdateMusicTrackInfo()
        {
            if (localSettings.WorkoutContainer?.WorkoutRunner?.HasStartedWorkout != true) return;

            if (localSettings.WorkoutContainer?.MusicInfoService == null || AVPlayer == null)
            {
                return;
            }

            // Only the first lookup shows the loading state. Later ticks update the label in
            // place.
            if (!hasLoaded)
            {
                TrackInfoLoading.SafeUpdateValue(true);
                ShowTrackInfo.SafeUpdateValue(false);
            }

            // The position is floored to whole seconds, e.g. 83.9 s asks for second 83.
            var currentTime = Convert.ToInt32(Math.Floor(AVPlayer.AudioPosition));
            Wolf.Core.Services.WorkoutContainer.Music.MusicTrack track = null;
            try
            {
                track = await localSettings.WorkoutContainer.MusicInfoService.TrackAtTime(currentTime);
            }
            catch (Exception ex)
            {
                // A failed lookup is logged, leaves track null and still ends the loading state in
                // finally.
                fenreVio.Logger.Log.Error(Tag, $"Error loading track at time ({currentTime} sec): {ex}");
            }
            finally
            {
                hasLoaded = true;
                TrackInfoLoading.SafeUpdateValue(false);
            }

            // With no track, the previous label values stay as they were.
            if (track == null)
            {
                return;
            }

            ShowTrackInfo.SafeUpdateValue(true);
            // Stock music shows fixed localized labels and no album.
            if (track.IsStock)
            {
                Album.SafeUpdateValue(String.Empty);
                Song.SafeUpdateValue(AppStrings.workout_stock_music_label_title);
                Artist.SafeUpdateValue(AppStrings.workout_stock_music_label_detail);
            }
            else
            {
                Album.SafeUpdateValue(track.Album ?? String.Empty);
                Artist.SafeUpdateValue(track.Artist ?? String.Empty);
                Song.SafeUpdateValue(track.Title ?? String.Empty);
            }
        }

        /// <summary>
        /// Shows the music slider only when the workout has music. The saved music volume is
        /// restored the first time it appears, and hasSetInitialMusicVolume stops later music info
        /// changes from resetting the user's choice.
        /// </summary>
        private void UpdateMusicVolumeAvailability()
        {
            ShowMusicVolume.Value = localSettings.WorkoutContainer?.Workout?.HasMusic() == true;
            if (ShowMusicVolume.Value == true && hasSetInitialMusicVolume == false)
            {
                MusicVolume.Value = localSettings.LastMusicVolume;
                MusicVolumeChanged();
                hasSetInitialMusicVolume = true;
            }
        }

        /// <summary>
        /// On non-tablets nothing auto-closes. On tablets each call replaces the pending timer, so
        /// the view closes three seconds after the last interaction.
        /// </summary>
        [DependsOn(nameof(MusicVolume), nameof(TrainerVolume), nameof(SystemVolume))]
        private void UpdateDismissSub()
        {
            if (!IsTablet)
            {
                return;
            }
            this.dismissTimerSub?.Dispose();
            this.dismissTimerSub = Observable.Timer(TimeSpan.FromSeconds(SecondsToKeepAliveAfterInteraction)).SubscribeWithErrorLogging(_ => DoClose());
        }
    }
}
