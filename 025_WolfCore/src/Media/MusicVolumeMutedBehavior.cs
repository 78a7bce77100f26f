/*
 * Turns music mute and unmute into a persisted FeedFm on or off setting, announces the new state
 * through FeedFmStateChanged and asks the music service to apply the toggle.
 * MediaService.SetMusicVolume calls PauseOnMute and PlayOnUnmute on mute transitions, and
 * FeedFmMuteDisablingService subscribes to the state stream.
 */
using System;
using System.Reactive.Subjects;
using Shire.Core.Hollywood;
using Shire.Core.Music.FeedFm;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using Pelrenia.Core.Facades;
using Pelrenia.Core.Util;
using Wolf.Core.Services;

namespace Wolf.Core.Media
{
    public class MusicVolumeMutedBehavior : IMusicVolumeMutedBehavior, IDisposable
    {
        private readonly IWorkoutSettings workoutSettings;
        private readonly Music.IMusicService musicService;
        private readonly Services.IMediaSettings mediaSettings;
        private IDisposable volumeChangeSub;

        public IObservable<bool> FeedFmStateChanged => feedFmStateChanged;
        private readonly Subject<bool> feedFmStateChanged = new Subject<bool>();

        public MusicVolumeMutedBehavior(IWorkoutSettings workoutSettings, Music.IMusicService musicService, Services.IMediaSettings mediaSettings, IReadWriteFacadeFactoryDependencies facadeFactoryDependencies) {
            this.workoutSettings = workoutSettings;
            this.mediaSettings = mediaSettings;
            this.musicService = musicService;
        }
        
        /// <summary>
        /// The setting is written before notifying, so subscribers and the music service run after
        /// the new value is stored.
        /// </summary>
        public void PauseOnMute() {
            mediaSettings.HasDisabledFeedFmPlayback = true;
            feedFmStateChanged.OnNext(false);
            this.musicService.HandleExternalFeedFmToggleAction();
        }
        public void PlayOnUnmute() {
            mediaSettings.HasDisabledFeedFmPlayback = false;
            feedFmStateChanged.OnNext(true);
            this.musicService.HandleExternalFeedFmToggleAction();
        }

        public void Dispose() {
            volumeChangeSub?.Dispose();
            volumeChangeSub = null;
        }
    }
}
