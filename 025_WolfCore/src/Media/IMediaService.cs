/*
 * Declares the media facade that joins a video service and a music service for a workout. It keeps
 * the workout video and whether playback is inside a music region. It sets music and video volumes
 * with an optional commit flag, plays or pauses both together, reapplies volumes from settings,
 * reacts to console state changes, and can lock audio focus at an optional volume. It also has
 * workout setup calls and a final Cleanup.
 */
using Shire.Core.Hollywood;
using Wolf.Core.Music;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using Shire.Core.FitPro.Console;

namespace Wolf.Core.Media
{
    public interface IMediaService
    {
        IVideoService Video { get; }

        IMusicService Music { get; }

        bool IsVideoCurrentlyInsideMusicRegion { get; }
        WorkoutVideo WorkoutVideo { get; }

        void SetMusicVolume(float volume, bool commit = true);

        void SetVideoVolume(float volume, bool commit = true);

        void Play(StateChange stateChange = null);

        void PlayMusic();
        void StopMusic();

        void PauseVideoAndMusic();

        void PlayVideoAndMusic();

        void UpdatePlayerVolumesFromSettings();

        void UpdateAudioServicePlayerToAppropriateVolume();

        void SetUpVideoMusicRegionHandlers();

        void SetWorkoutVideo(Workout workout, WorkoutVideo workoutVideo);

        void HandleAudioServicePlaybackChanges(ConsoleState state);

        Task<bool> ShouldMusicStartAutomaticallyAsync();

        void LockAudioFocus(bool locked, float? lockVolume = null);

        void AdditionalInitializationForWorkout();

        void Cleanup();
    }
}
