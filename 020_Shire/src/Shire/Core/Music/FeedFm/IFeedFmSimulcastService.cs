/*
 * Exposes simulcast playback: the current track and state, observable streams for play start,
 * state changes, errors and progress, and commands to connect, disconnect and set volume.
 */
using fenreVio.Api.DataObjects;
using System;

namespace Shire.Core.Music.FeedFm
{
    public interface IFeedFmSimulcastService : IDisposable
    {
        AudioTrack ActiveTrack { get; }
        MusicState ActiveState { get; }

        IObservable<AudioTrack> WhenSimulcastPlayStarted { get; }
        IObservable<MusicState> WhenSimulcastStateChanged { get; }
        IObservable<Exception> WhenSimulcastErrorOccurred { get; }
        IObservable<double> WhenSimulcastProgressUpdated { get; }

        void Connect();
        void Disconnect();
        void SetVolume(float volume);
    }
}
