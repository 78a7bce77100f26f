/*
 * Declares a startup check for disabling FeedFm and supplies the music mute behavior. It publishes
 * music volume changes and FeedFm being turned on.
 */
using System;

namespace Wolf.Core.Media.Services
{
    public interface IFeedFmMuteDisablingService
    {
        IMusicVolumeMutedBehavior GetMusicVolumeMutedBehavior();

        void StartupFeedFmDisablingCheck();

        bool IsEnabled { get; }

        void UpdateMusicVolumeOnFeedFmToggleOn(IMediaService mediaService);

        IObservable<float> MusicVolumeChanged { get; }
        IObservable<bool> FeedFmTurnedOn { get; }
    }
}
