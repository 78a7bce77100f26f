using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Shire.Core.Music.FeedFm
{
    public interface IAudioService : IDisposable
    {
        PauseMusicType PauseType { get; }
        string ClientId { get; }
        AudioPlayerState ActiveState { get; }
        AudioPlayerStation ActiveStation { get; }
        AudioTrack ActiveTrack { get; }
        /// <summary>
        /// Null while nothing is playing.
        /// </summary>
        float? CurrentPlayDuration { get; }
        float? CurrentPlaybackTime { get; }
        int MaxBitrate { get; }
        /// <summary>
        /// The count of DMCA exceptions, which can affect whether skipping is allowed (see
        /// CanSkip).
        /// </summary>
        int NumDmcaExceptions { get; }
        bool CanSkip { get; }
        List<AudioTrack> PlayHistory { get; }
        List<AudioPlayerStation> Stations { get; }
        bool IsUpdatingSession { get; }
        bool IsPlaying { get; }

        IObservable<AudioPlayerState> WhenPlayerStateChanged { get; }
        /// <summary>
        /// Each new PauseType, as it is set.
        /// </summary>
        IObservable<PauseMusicType> WhenPauseStateChanged { get; }
        IObservable<string> WhenPlayerAvailable { get; }
        IObservable<AudioPlayerStation> WhenStationChanged { get; }
        IObservable<AudioTrack> WhenPlayStarted { get; }
        IObservable<bool> WhenSkipCompleted { get; }
        IObservable<bool> WhenSkipRequested { get; }
        IObservable<bool> WhenInstantPlaybackReady { get; }
        IObservable<bool> WhenStationOutOfMusic { get; }
        IObservable<Exception> WhenUnhandledErrorOccurred { get; }
        IObservable<string> WhenClientIdCreated { get; }
        IObservable<bool> WhenCachePrepared { get; }

        /// <summary>
        /// Without a client id a new one is created and reported through WhenClientIdCreated.
        /// </summary>
        void Init(string clientId = null);
        void Play();
        /// <summary>
        /// Returns false when no station has that internal name.
        /// </summary>
        bool ChangeToStationWithName(string internalName);
        /// <summary>
        /// Returns false when no station has that id; startAt is the offset in seconds to start at.
        /// </summary>
        bool ChangeToStationWithId(string stationId, float startAt = 0);
        /// <summary>
        /// Whether the workout being played is a scheduled (live) one.
        /// </summary>
        void SetWorkoutContextScheduled(bool isScheduled);
        /// <summary>
        /// A scheduled (live) workout is starting: its music starts with it.
        /// </summary>
        void LiveWorkoutStarting();
        /// <summary>
        /// Queues the station so it plays next rather than switching now.
        /// </summary>
        Task<bool> QueueStationWithName(string internalName, CancellationToken cancellationToken = default(CancellationToken));
        void Stop();
        /// <summary>
        /// The pause type is kept in PauseType so that a later resume knows why playback stopped.
        /// </summary>
        void Pause(PauseMusicType pauseMusicType = PauseMusicType.ManualPause);
        void SetVolume(float volume);
        void Seek();
        void Skip();
        void Like();
        void Dislike();
        void Unlike();
        void UpdateSession();
    }
}
