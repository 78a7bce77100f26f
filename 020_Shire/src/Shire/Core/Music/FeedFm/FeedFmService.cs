/*
 * Abstract base for a Feed.fm music player. Subclasses implement playback, station and rating
 * calls, while this class owns the Rx subjects through which state changes, track starts, skips
 * and errors reach subscribers. Player state lives in a BehaviorSubject, so ActiveState and
 * IsPlaying read its latest value and new subscribers get that value at once. Init must run,
 * called through base from any override, to watch the error stream: an error whose message
 * contains "dmca" causes a skip, or after too many, a stop. Dispose disposes each subject and sets
 * its field to null.
 */
using fenreVio.Api;
using fenreVio.Logger;
using System.Reactive.Linq;
using Rxs = System.Reactive.Subjects;
using Shire.Core.Util.Extensions;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Pelrenia.Core.Util;

namespace Shire.Core.Music.FeedFm
{
    /// <summary>
    /// Implementers of this class should avoid throwing exceptions directly. Instead, they should publish them to the
    /// observable WhenUnhandledErrorOccurred. If an exception is published with a "dmca" substring in the exception
    /// message, the current track is skipped until there are 3 total DMCA exceptions, after which the player is stopped.
    /// </summary>
    public abstract class FeedFmService : IAudioService, IDisposable
    {
        /// <summary>
        /// This is the cap checked in HandleDmcaRestriction. With 3, the first three DMCA errors
        /// each skip a track while CanSkip holds, and the fourth resets the count and stops the
        /// player.
        /// </summary>
        public const int MaxDmcaExceptions = 3;

        public abstract string ClientId { get; }

        public abstract AudioPlayerStation ActiveStation { get; }

        public abstract AudioTrack ActiveTrack { get; }

        /// <summary>
        /// Must not be read after Dispose, which nulls the subject. IsPlaying, by contrast, then
        /// returns false because its null check makes the comparison fail.
        /// </summary>
        public AudioPlayerState ActiveState => playerStateChanged.Value;

        public abstract float? CurrentPlayDuration { get; }

        public abstract float? CurrentPlaybackTime { get; }

        public int MaxBitrate { get; }

        public abstract bool CanSkip { get; }

        /// <summary>
        /// Counts DMCA skips. Only HandleDmcaRestriction changes it, and it returns to zero when
        /// the player is stopped for DMCA.
        /// </summary>
        public int NumDmcaExceptions { get; private set; }

        public abstract List<AudioTrack> PlayHistory { get; }

        public abstract List<AudioPlayerStation> Stations { get; }
        
        public bool IsUpdatingSession { get; }

        public bool IsPlaying => playerStateChanged?.Value == AudioPlayerState.Playing;

        protected ILockScreenMediaSettings LockScreenMediaSettings { get; }

        private PauseMusicType pauseType;

        public PauseMusicType PauseType
        {
            get { return pauseType; }
            // Only subclasses set the pause type. Each set, even to the same value, is published
            // to WhenPauseStateChanged.
            protected set
            {
                pauseType = value;
                // The null check lets a set after Dispose go through without publishing.
                pauseStateChanged?.OnNext(value);
            }
        }

        public IObservable<PauseMusicType> WhenPauseStateChanged => pauseStateChanged;

        /// <summary>
        /// A plain Subject, so late subscribers do not see earlier pause types; read PauseType for
        /// the current one.
        /// </summary>
        protected Rxs.Subject<PauseMusicType> pauseStateChanged = new Rxs.Subject<PauseMusicType>();

        public IObservable<AudioPlayerState> WhenPlayerStateChanged => playerStateChanged;

        public IObservable<string> WhenPlayerAvailable => playerAvailable;

        public IObservable<AudioPlayerStation> WhenStationChanged => stationChanged;

        public IObservable<AudioTrack> WhenPlayStarted => playStarted;

        public IObservable<bool> WhenSkipCompleted => skipCompleted;

        public IObservable<bool> WhenSkipRequested => skipRequested;

        public IObservable<bool> WhenInstantPlaybackReady => instantPlaybackReady;

        public IObservable<bool> WhenStationOutOfMusic => stationOutOfMusic;

        public IObservable<Exception> WhenUnhandledErrorOccurred => unhandledErrorOccurred;

        public IObservable<bool> WhenCanSkipStatusChanged => skipStatusChanged;

        public IObservable<string> WhenClientIdCreated => clientIdCreated;

        public IObservable<bool> WhenCachePrepared => cachePrepared;

        protected const float DefaultCrossfadeTimeSeconds = 1.0f;

        /// <summary>
        /// A BehaviorSubject, so the current state can be read and is replayed to each new
        /// subscriber, starting with Uninitialized.
        /// </summary>
        protected Rxs.BehaviorSubject<AudioPlayerState> playerStateChanged = new Rxs.BehaviorSubject<AudioPlayerState>(AudioPlayerState.Uninitialized);

        protected Rxs.Subject<string> playerAvailable = new Rxs.Subject<string>();

        protected Rxs.Subject<AudioPlayerStation> stationChanged = new Rxs.Subject<AudioPlayerStation>();

        protected Rxs.Subject<AudioTrack> playStarted = new Rxs.Subject<AudioTrack>();

        protected Rxs.Subject<bool> skipCompleted = new Rxs.Subject<bool>();

        protected Rxs.Subject<bool> skipRequested = new Rxs.Subject<bool>();

        protected Rxs.Subject<bool> instantPlaybackReady = new Rxs.Subject<bool>();

        protected Rxs.Subject<bool> stationOutOfMusic = new Rxs.Subject<bool>();

        protected Rxs.Subject<bool> cachePrepared = new Rxs.Subject<bool>();

        protected Rxs.Subject<Exception> unhandledErrorOccurred = new Rxs.Subject<Exception>();

        /// <summary>
        /// Starts false, so subscribers see skipping as unavailable until a subclass publishes
        /// otherwise.
        /// </summary>
        protected Rxs.BehaviorSubject<bool> skipStatusChanged = new Rxs.BehaviorSubject<bool>(false);

        protected Rxs.Subject<string> clientIdCreated = new Rxs.Subject<string>();

        protected IFenrevioApiService fenrevioApiService;

        protected readonly IFeedFmAvailabilityService feedFmAvailabilityService;

        /// <summary>
        /// Only stores the dependencies; the DMCA subscription starts in Init, not here.
        /// </summary>
        protected FeedFmService(IFenrevioApiService fenrevioApiService,
            ILockScreenMediaSettings lockScreenMediaSettings,
            IFeedFmAvailabilityService feedFmAvailabilityService)
        {
            this.fenrevioApiService = fenrevioApiService;
            this.feedFmAvailabilityService = feedFmAvailabilityService;
            LockScreenMediaSettings = lockScreenMediaSettings;
        }

        /// <summary>
        /// Override must call the base implementation.
        /// </summary>
        public virtual void Init(string clientId = null)
        {
            // The match ignores case, so "DMCA" counts as well, and errors with a null message are
            // dropped first. The subscription is kept for the object's lifetime, and each further
            // Init call adds another, so the same error would then be handled once per call.
            WhenUnhandledErrorOccurred
                .Where(ex => ex.Message != null && ex.Message.Contains("dmca", StringComparison.OrdinalIgnoreCase))
                .SubscribeWithErrorLogging(_ =>
                {
                    HandleDmcaRestriction();
                });
        }

        private void HandleDmcaRestriction()
        {
            // Skips only if the player can skip and the count is below the cap. Otherwise the
            // count resets and the player stops, which includes the case where CanSkip is false on
            // the very first error.
            if (CanSkip && NumDmcaExceptions < MaxDmcaExceptions)
            {
                NumDmcaExceptions++;
                Log.Error("Audio", $"DMCA exception count: {NumDmcaExceptions}, skipping track.");
                Skip();
            }
            else
            {
                // After this reset, the next DMCA error counts as one again and skips.
                NumDmcaExceptions = 0;
                Log.Error("Audio", "Max number of DMCA exceptions reached, stopping player.");
                Stop();
            }
        }

        public abstract void Play();

        public abstract bool ChangeToStationWithName(string internalName);

        /// <summary>
        /// The station is found by id in Stations and changed to by its internal name. This player
        /// starts a station from its beginning; a player that can start part way overrides this.
        /// </summary>
        public virtual bool ChangeToStationWithId(string stationId, float startAt = 0)
        {
            // A null Stations list or null entries give no match rather than an exception. The
            // first station whose Id equals stationId is used, and an unknown id returns false
            // without changing station.
            var station = Stations?.Find(x => x?.Id == stationId);
            return station != null && ChangeToStationWithName(station.InternalName);
        }

        /// <summary>
        /// Set from outside through SetWorkoutContextScheduled; only subclasses read it.
        /// </summary>
        protected bool IsWorkoutContextScheduled { get; private set; }

        public void SetWorkoutContextScheduled(bool isScheduled)
        {
            IsWorkoutContextScheduled = isScheduled;
        }

        public virtual void LiveWorkoutStarting()
        {
            Play();
        }

        public abstract void Stop();

        public abstract void Pause(PauseMusicType pauseMusicType = PauseMusicType.ManualPause);

        public abstract void SetVolume(float volume);

        public abstract void Seek();

        public abstract void Skip();

        public abstract void Like();

        public abstract void Dislike();

        public abstract void Unlike();

        public abstract void UpdateSession();

        public abstract Task<bool> QueueStationWithName(string internalName, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Each subject is disposed and then nulled, which is why the setters and IsPlaying use
        /// null checks. A second Dispose therefore does nothing further, and the When… properties
        /// return null afterwards.
        /// </summary>
        public virtual void Dispose()
        {
            playerStateChanged?.Dispose();
            playerStateChanged = null;

            pauseStateChanged?.Dispose();
            pauseStateChanged = null;

            playerAvailable?.Dispose();
            playerAvailable = null;

            stationChanged?.Dispose();
            stationChanged = null;

            playStarted?.Dispose();
            playStarted = null;

            skipCompleted?.Dispose();
            skipCompleted = null;

            skipRequested?.Dispose();
            skipRequested = null;

            instantPlaybackReady?.Dispose();
            instantPlaybackReady = null;

            stationOutOfMusic?.Dispose();
            stationOutOfMusic = null;

            skipStatusChanged?.Dispose();
            skipStatusChanged = null;

            clientIdCreated?.Dispose();
            clientIdCreated = null;

            unhandledErrorOccurred?.Dispose();
            unhandledErrorOccurred = null;

            cachePrepared?.Dispose();
            cachePrepared = null;
        }
    }
}
