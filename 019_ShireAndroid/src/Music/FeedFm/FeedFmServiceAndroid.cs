/*
 * Wraps the native Feed.fm Android player behind the shared FeedFmService API. Init builds a
 * FeedAudioPlayer on the Android main looper, using credentials for the current API environment,
 * starts it muted with a one-second crossfade, and attaches one listener object per native event.
 * Listener callbacks push native events into the base class streams such as playerStateChanged,
 * stationChanged and skipCompleted. Public commands are checked on the calling thread and then
 * posted to the main thread. Play proceeds only once the station named in ChangeToStationWithName
 * is active, and the last pause/play request is kept so that a native Playing state arriving after
 * a pause request is paused again. Stop rebuilds the player with the same client id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Runtime;
using fenreVio.Api;
using fenreVio.Api.Environments;
using fenreVio.Collections;
using fenreVio.CrashReporter;
using fenreVio.Logger;
using fenreVio.Mathematics;
using Newtonsoft.Json;
using FM.Feed.Android.Playersdk;
using FM.Feed.Android.Playersdk.Models;
using MvvmCross.Platform;
using Shire.Core;
using Shire.Core.Music;
using Shire.Core.Music.FeedFm;
using Shire.Core.Util.Extensions;
using Pelrenia.Core.Util;
using Environment = Android.OS.Environment;
using Object = Java.Lang.Object;

namespace Shire.Android.Music.FeedFm
{
    public class FeedFmServiceAndroid : FeedFmService
    {
        /// <summary>
        /// Option key passed to GetStationWithOption, so a native station is found by its
        /// internalName option value.
        /// </summary>
        private const string NativeInternalNamePropertyKey = "internalName";
        private const string LogTag = "Audio";

        /// <summary>
        /// Most recent pause or play request from a caller. The nullable field holding it is null
        /// after Stop or player disposal, which means no request is outstanding.
        /// </summary>
        private enum RequestedPauseOrPlay
        {
            Pause,
            Play
        }

        public override string ClientId => player?.ClientId;
        public override bool CanSkip => player?.CanSkip() == true;
        /// <summary>
        /// Each read converts the native list and maps it through GetMetadata, so cached metadata
        /// instances are reused. Returns null when there is no player.
        /// </summary>
        public override List<AudioPlayerStation> Stations => player?.StationList.ConvertToList().Select(GetMetadata).ToList();
        /// <summary>
        /// Null when the player or its active station is null, because GetMetadata returns null for
        /// null input.
        /// </summary>
        public override AudioPlayerStation ActiveStation => GetMetadata(player?.ActiveStation);
        public override float? CurrentPlaybackTime => player?.CurrentPlaybackTime;
        public override float? CurrentPlayDuration => player?.CurrentPlayDuration;

        public override AudioTrack ActiveTrack => player?.CurrentPlay?.ToAudioTrack();

        /// <summary>
        /// Returns an empty list rather than null when there is no player or no history. Null plays
        /// are skipped before conversion.
        /// </summary>
        public override List<AudioTrack> PlayHistory
        {
            get
            {
                var list = new List<AudioTrack>();
                if (player?.PlayHistory == null)
                {
                    return list;
                }
                list.AddRange(from play in player.PlayHistory where play != null select play.ToAudioTrack());
                return list;
            }
        }

        /// <summary>
        /// Set only by ChangeToStationWithName, once the native station is found, including when
        /// that station is already active.
        /// </summary>
        public string LastRequestedStationName { get; private set; }

        /// <summary>
        /// Play uses this to hold off until the requested switch has taken effect. Example:
        /// requested "Calm" and an active station whose parsed InternalName is "calm" gives true,
        /// because case is ignored. An empty requested name gives false.
        /// </summary>
        private bool LastRequestedStationCurrentlySet
            =>
                !string.IsNullOrWhiteSpace(LastRequestedStationName) &&
                player?.ActiveStation != null &&
                GetMetadata(player.ActiveStation)?.InternalName?.Equals(LastRequestedStationName, StringComparison.InvariantCultureIgnoreCase) == true;

        /// <summary>
        /// Caches the parsed metadata of each native station.
        /// </summary>
        private Dictionary<Station, AudioPlayerStation> metadataCache = new Dictionary<Station, AudioPlayerStation>();

        public FeedFmServiceAndroid(IFenrevioApiService fenrevioApiService, ILockScreenMediaSettings lockScreenMediaSettings,
            IFeedFmAvailabilityService feedFmAvailabilityService) : base(fenrevioApiService, lockScreenMediaSettings,
            feedFmAvailabilityService)
        {
        }

        /// <summary>
        /// Returns without calling base.Init if the app context is not an Application. The player
        /// build is posted to the main looper, so right after Init returns the player field may
        /// still be null.
        /// </summary>
        public sealed override void Init(string clientId = null)
        {
            if (!(Application.Context.ApplicationContext is Application application))
            {
                return;
            }

            base.Init(clientId);

            RunOnMainThread(() =>
            {
                // Tears down any earlier player and its listeners first, so a repeated Init, as
                // Stop does, never leaves two native players attached.
                DisposePlayer();

                var (apiKey, apiSecret) = fenrevioApiService.Environment.EnvironmentType.FeedFMMobileCredentials();
                var builder = new FeedAudioPlayer.Builder(application, apiKey, apiSecret);
                // A null or empty clientId asks the SDK to create a new id; otherwise the given id
                // is reused.
                if (string.IsNullOrEmpty(clientId))
                {
                    builder.SetCreateNewClientId(true);
                }
                else
                {
                    builder.SetCreateNewClientId(false);
                    builder.SetClientId(clientId);
                }

                // A failed build is logged and leaves player null, since DisposePlayer already
                // cleared it. Later commands then log and return.
                try
                {
                    player = builder.Build();
                }
                catch (System.Exception e)
                {
                    Log.Error(LogTag, "Error occurred trying to build player.", e);

                    return;
                }

                if (player == null)
                {
                    Log.Error(LogTag, "Could not build FeedAudioPlayer");

                    return;
                }

                // The player starts at volume 0, so nothing is heard until SetVolume is called.
                // Crossfade is also reapplied whenever WhenPlayerAvailable fires (see
                // AddListeners).
                player.SecondsOfCrossfade = 1f;
                player.SetVolume(0);
                AddListeners();
                Log.Info(LogTag, $"Player created with clientId: {ClientId}");
            });
        }

        /// <summary>
        /// The action runs later on the main thread, so callers return before the native call
        /// happens.
        /// </summary>
        private void RunOnMainThread(Action action)
        {
            new Handler(Looper.MainLooper).Post(action);
        }

        public override void Play()
        {
            if (player == null)
            {
                Log.Info(LogTag, $"Cannot call Play on a null player");
                return;
            }

            if (!feedFmAvailabilityService.IsFeedFmFeatureEnabledForDevice())
            {
                Log.Error(LogTag, $"Ignoring attempt to play disabled FeedFM music");
                return;
            }

            // Recorded before the station check, so the state listener stops re-pausing even when
            // this call returns early without starting playback.
            lastRequestedPauseOrPlay = RequestedPauseOrPlay.Play;
            if (!LastRequestedStationCurrentlySet)
            {
                Log.Info(LogTag, $"Could not start FeedFM playback. LastRequestedStationName is {LastRequestedStationName ?? "<null>"}, current active station is {player?.ActiveStation?.ToString() ?? "<null>"}.");
                return;
            }
            
            CallPlayerPlay();
        }

        /// <summary>
        /// PauseType is set at once, before the posted Play runs, so state events arriving in
        /// between are mapped as Play.
        /// </summary>
        private void CallPlayerPlay()
        {
            PauseType = PauseMusicType.Play;
            RunOnMainThread(() => { player?.Play(); });
        }

        /// <summary>
        /// Returns true only when a switch was posted. It returns false for an empty name, a
        /// missing player, an unknown station, or a station that is already active.
        /// </summary>
        public override bool ChangeToStationWithName(string internalName)
        {
            if (string.IsNullOrEmpty(internalName))
            {
                Log.Info(LogTag, $"{nameof(internalName)} is required. Station change canceled.");
                return false;
            }

            if (player == null)
            {
                Log.Info(LogTag, "player is not set up. Station change canceled.");
                return false;
            }

            Station nativeStation = null;
            try
            {
                // A lookup exception is logged and then treated the same as a station that was not
                // found.
                nativeStation = player.StationList.GetStationWithOption(NativeInternalNamePropertyKey, internalName);
            }
            catch (System.Exception ex)
            {
                Log.Error(LogTag, $"Could not find available native station with internalName: {internalName}.", ex);
            }

            if (nativeStation != null)
            {
                // Stored even when the station is already active, so a following Play call passes
                // LastRequestedStationCurrentlySet.
                LastRequestedStationName = internalName;

                if (GetMetadata(player.ActiveStation)?.InternalName?.Equals(internalName, StringComparison.InvariantCultureIgnoreCase) == true)
                {
                    Log.Info(LogTag, $"Player's current {nameof(ActiveStation)} already {internalName}: {player.ActiveStation}");

                    return false;
                }
                else
                {
                    Log.Info(LogTag, $"Found station with name {internalName}, calling SetActiveStation...");
                    RunOnMainThread(() => { player?.SetActiveStation(nativeStation, true); });
                }
            }
            else
            {
                // Logs the known stations as JSON so a failed lookup can be diagnosed.
                Log.Info(LogTag, $"Could not find matching station {internalName}. List:");
                Log.Info(LogTag, JsonConvert.SerializeObject(Stations));

                return false;
            }

            return true;
        }

        /// <summary>
        /// Completes synchronously with the ChangeToStationWithName result; the cancellation token
        /// is not used.
        /// </summary>
        public override Task<bool> QueueStationWithName(string internalName, CancellationToken cancellationToken = default)
        {
            return Task.FromResult(ChangeToStationWithName(internalName));
        }

        public override void Pause(PauseMusicType pauseMusicType = PauseMusicType.User)
        {
            if (player == null)
            {
                Log.Info(LogTag, $"Cannot call Pause on a null player");
                return;
            }
            lastRequestedPauseOrPlay = RequestedPauseOrPlay.Pause;

            // This check reads PauseType before it is overwritten below. A user pause that follows
            // a Session pause is announced as Interrupted.
            if (PauseType == PauseMusicType.Session && pauseMusicType == PauseMusicType.User)
            {
                playerStateChanged.OnNext(AudioPlayerState.Interrupted);
            }

            PauseType = pauseMusicType;

            Log.Info(LogTag, $"Setting PauseType to {pauseMusicType}");
            RunOnMainThread(() => { player?.Pause(); });
        }
        
        public override void SetVolume(float volume)
        {
            if (player == null)
            {
                Log.Info(LogTag, $"Cannot call SetVolume on a null player");
                return;
            }
            // Volume is clamped to 0..1, for example 1.4 becomes 1 and -0.2 becomes 0.
            RunOnMainThread(() => { player?.SetVolume(volume.Clamp(0, 1)); });
        }

        /// <summary>
        /// Like, Dislike, Seek, Unlike and UpdateSession only log that they were called.
        /// </summary>
        public override void Like()
        {
            Log.Info(LogTag, "Like () method invoked");
        }

        public override void Dislike()
        {
            Log.Info(LogTag, "Dislike () method invoked");
        }

        public override void Seek()
        {
            Log.Info(LogTag, "Seek () method invoked");
        }

        /// <summary>
        /// The CanSkip check runs on the main thread just before the skip. skipRequested is emitted
        /// before the native Skip call, and is not emitted when no skips remain.
        /// </summary>
        public override void Skip()
        {
            RunOnMainThread(() =>
            {
                if (CanSkip == false)
                {
                    Log.Error(LogTag, "Player is out of skips");

                    return;
                }

                skipRequested.OnNext(true);
                player?.Skip();
            });
        }

        public override void Unlike()
        {
            Log.Info(LogTag, "Unlike () method invoked");
        }

        public override void UpdateSession()
        {
            Log.Info(LogTag, "UpdateSession () method invoked");
        }

        /// <summary>
        /// Keeps the current client id and rebuilds through Init. Clearing the last request means
        /// the new player starts with no pending pause.
        /// </summary>
        public override void Stop()
        {
            if (player == null)
            {
                return;
            }

            var clientId = player?.ClientId;
            player?.Stop();
            lastRequestedPauseOrPlay = null;
            Init(clientId);
        }

        /// <summary>
        /// Returns null for null input and parses each native station at most once while the cache
        /// exists. After Dispose sets the cache to null, metadata is parsed on every call and not
        /// stored.
        /// </summary>
        private AudioPlayerStation GetMetadata(Station nativeStation)
        {
            if (nativeStation == null)
            {
                return null;
            }

            if (metadataCache?.ContainsKey(nativeStation) == true)
            {
                return metadataCache[nativeStation];
            }

            var metadata = nativeStation.ParseMetadata();

            if (metadataCache != null)
            {
                metadataCache[nativeStation] = metadata;
            }

            return metadata;
        }

        private void AddListeners()
        {
            if (player == null)
            {
                Log.Info(LogTag, "Not adding listeners because player is null");
                return;
            }

            // Disposes earlier listener objects and the crossfade subscription first, so calling
            // AddListeners again does not keep the old ones in the fields.
            DisposeListeners();

            playListener = new FeedFmPlayListener(this);
            skipListener = new FeedFmSkipListener(this);
            stateListener = new FeedFmPlayerStateListener(this);
            musicQueuedListener = new FeedFmMusicQueuedListener(this);
            stationChangedListener = new FeedFmStationChangedListener(this);
            unhandledErrorListener = new FeedFmUnhandledErrorListener(this);
            outOfMusicListener = new FeedFmOutOfMusicListener(this);
            availabilityListener = new FeedFmPlayerAvailabilityListener(this);

            player.AddPlayListener(playListener);
            player.AddSkipListener(skipListener);
            player.AddStateListener(stateListener);
            player.AddMusicQueuedListener(musicQueuedListener);
            player.AddStationChangedListener(stationChangedListener);
            player.AddUnhandledErrorListener(unhandledErrorListener);
            player.AddOutOfMusicListener(outOfMusicListener);
            player.AddAvailabilityListener(availabilityListener);

            // Reapplies the one-second crossfade each time WhenPlayerAvailable emits. The
            // subscription is stored so DisposeListeners can end it.
            whenPlayerAvailableAddCrossfadeSub = WhenPlayerAvailable?.SubscribeWithErrorLogging(_ =>
            {
                if (player != null)
                {
                    player.SecondsOfCrossfade = 1f;
                }
            });
        }

        /// <summary>
        /// Each field is disposed and then nulled, so a second call does nothing.
        /// </summary>
        private void DisposeListeners()
        {
            skipListener?.Dispose();
            skipListener = null;

            playListener?.Dispose();
            playListener = null;

            stateListener?.Dispose();
            stateListener = null;

            musicQueuedListener?.Dispose();
            musicQueuedListener = null;

            stationChangedListener?.Dispose();
            stationChangedListener = null;

            unhandledErrorListener?.Dispose();
            unhandledErrorListener = null;

            outOfMusicListener?.Dispose();
            outOfMusicListener = null;

            availabilityListener?.Dispose();
            availabilityListener = null;

            whenPlayerAvailableAddCrossfadeSub?.Dispose();
            whenPlayerAvailableAddCrossfadeSub = null;
        }

        /// <summary>
        /// Calls DestroyInstance and then Dispose on the native player, then clears the pause/play
        /// request so a stale request cannot affect a rebuilt player.
        /// </summary>
        private void DisposePlayer()
        {
            DisposeListeners();

            player?.DestroyInstance();
            player?.Dispose();
            player = null;
            lastRequestedPauseOrPlay = null;

            Log.Info(LogTag, "Player destroyed and disposed");
        }

        #region IDisposable Support

        /// <summary>
        /// The metadata cache is cleared at once, while the player teardown is posted to the main
        /// thread and runs later.
        /// </summary>
        public override void Dispose()
        {
            metadataCache?.Clear();
            metadataCache = null;
            RunOnMainThread(DisposePlayer);
        }

        #endregion

        /// <summary>
        /// Assigned only inside actions posted to the main thread (Init and DisposePlayer), and
        /// read from command methods and listeners.
        /// </summary>
        private FeedAudioPlayer player;
        private IPlayListener playListener;
        private IDisposable whenPlayerAvailableAddCrossfadeSub;
        private IAvailabilityListener availabilityListener;
        private ISkipListener skipListener;
        private IStateListener stateListener;
        private IMusicQueuedListener musicQueuedListener;
        private IStationChangedListener stationChangedListener;
        private IUnhandledErrorListener unhandledErrorListener;
        private IOutOfMusicListener outOfMusicListener;
        /// <summary>
        /// Read by the state listener to re-pause playback that starts after a pause request.
        /// </summary>
        private RequestedPauseOrPlay? lastRequestedPauseOrPlay;

        /// <summary>
        /// An available player emits its client id on playerAvailable. An unavailable player is
        /// reported as an error on the state stream rather than as a state value.
        /// </summary>
        private class FeedFmPlayerAvailabilityListener : Object, IAvailabilityListener
        {
            private readonly FeedFmServiceAndroid feedFmService;

            public FeedFmPlayerAvailabilityListener(FeedFmServiceAndroid feedFmService)
            {
                this.feedFmService = feedFmService;
            }

            public void OnPlayerAvailable(FeedAudioPlayer p0)
            {
                feedFmService.playerAvailable.OnNext(p0.ClientId);
            }

            public void OnPlayerUnavailable(Java.Lang.Exception p0)
            {
                feedFmService.playerStateChanged.OnError(p0);
            }
        }

        /// <summary>
        /// Forwards play starts as AudioTrack values and skip-status changes; progress updates are
        /// ignored.
        /// </summary>
        private class FeedFmPlayListener : Object, IPlayListener
        {
            private readonly FeedFmServiceAndroid feedFmService;

            public FeedFmPlayListener(FeedFmServiceAndroid feedFmService)
            {
                this.feedFmService = feedFmService;
            }

            public void OnPlayStarted(Play p0)
            {
                feedFmService.playStarted.OnNext(p0.ToAudioTrack());

                Log.Debug(LogTag, $"{p0.ToAudioTrack()}");
            }

            public void OnProgressUpdate(Play p0, float p1, float p2)
            {
            }

            public void OnSkipStatusChanged(bool status)
            {
                feedFmService.skipStatusChanged?.OnNext(status);

                Log.Debug(LogTag, $"{nameof(OnSkipStatusChanged)}: {status}");
            }
        }

        /// <summary>
        /// RequestCompleted(true) means the song was skipped; false is logged as the skip limit
        /// being reached. Both are emitted on skipCompleted.
        /// </summary>
        private class FeedFmSkipListener : Object, ISkipListener
        {
            private readonly FeedFmServiceAndroid feedFmService;

            public FeedFmSkipListener(FeedFmServiceAndroid feedFmService)
            {
                this.feedFmService = feedFmService;
            }

            public void RequestCompleted(bool p0)
            {
                feedFmService.skipCompleted.OnNext(p0);

                var reason = p0 ? "Song skipped" : "Skip limit reached";
                Log.Info(LogTag, reason);
            }
        }

        private class FeedFmPlayerStateListener : Object, IStateListener
        {
            private readonly FeedFmServiceAndroid feedFmService;

            public FeedFmPlayerStateListener(FeedFmServiceAndroid feedFmService)
            {
                this.feedFmService = feedFmService;
            }

            /// <summary>
            /// Native states are mapped using the current PauseType, so the same native state can
            /// map differently after a session pause than after a user pause.
            /// </summary>
            public void OnStateChanged(FM.Feed.Android.Playersdk.State state)
            {
                feedFmService.playerStateChanged.OnNext(state.ToPlayerState(feedFmService.PauseType));
                Log.Trace(LogTag, $"PlayerState: {state.ToPlayerState(feedFmService.PauseType)}");

                // If native playback reaches Playing after the latest request was Pause, for
                // example when a posted Play runs after a later Pause, it is paused again
                // directly, without posting.
                if (state == FM.Feed.Android.Playersdk.State.Playing)
                {
                    if (feedFmService.lastRequestedPauseOrPlay == RequestedPauseOrPlay.Pause)
                    {
                        feedFmService.player?.Pause();
                    }
                }
            }
        }

        private class FeedFmMusicQueuedListener : Object, IMusicQueuedListener
        {
            private readonly FeedFmServiceAndroid feedFmService;

            public FeedFmMusicQueuedListener(FeedFmServiceAndroid feedFmService)
            {
                this.feedFmService = feedFmService;
            }

            /// <summary>
            /// Signals that a track is buffered, so playback can start without waiting.
            /// </summary>
            public void OnMusicQueued()
            {
                feedFmService.instantPlaybackReady.OnNext(true);
                Log.Info(LogTag, "Music is queued and ready to play");
            }
        }

        private class FeedFmStationChangedListener : Object, IStationChangedListener
        {
            private readonly FeedFmServiceAndroid feedFmService;

            public FeedFmStationChangedListener(FeedFmServiceAndroid feedFmService)
            {
                this.feedFmService = feedFmService;
            }

            /// <summary>
            /// Metadata comes from the shared cache, so subscribers get the same instance that the
            /// Stations and ActiveStation properties return.
            /// </summary>
            public void OnStationChanged(Station p0)
            {
                var metadata = feedFmService?.GetMetadata(p0);
                feedFmService?.stationChanged?.OnNext(metadata);

                Log.Info(LogTag, $"Station changed to {metadata?.ToString() ?? "<null>"}");
            }
        }

        private class FeedFmUnhandledErrorListener : Object, IUnhandledErrorListener
        {
            private readonly FeedFmServiceAndroid feedFmService;

            public FeedFmUnhandledErrorListener(FeedFmServiceAndroid feedFmService)
            {
                this.feedFmService = feedFmService;
            }

            /// <summary>
            /// Every error is logged and emitted on unhandledErrorOccurred; the crash report is the
            /// only step that is filtered.
            /// </summary>
            public void OnUnhandledError(FeedException p0)
            {
                var exceptionString = p0.ToString();
                Log.Error(LogTag, $"FeedException: {p0.Message}, {exceptionString}", p0);

                feedFmService.unhandledErrorOccurred.OnNext(p0);
                if (ShouldSendRaygunReport(exceptionString))
                {
                    SendRaygunReport(p0);
                }
            }

            /// <summary>
            /// A report is suppressed only when the text contains all three fragments: "null
            /// Error", the started-or-invalidated message and "403". If any one is missing, the
            /// report is sent.
            /// </summary>
            private bool ShouldSendRaygunReport(string exceptionString)
            {
                var ifNullErrorExceptionRecently = exceptionString.Contains("null Error") &&
                                                   exceptionString.Contains("This song has started playback already or been invalidated") && exceptionString.Contains("403");
                var shouldSendRaygunReport = !ifNullErrorExceptionRecently;

                return shouldSendRaygunReport;
            }

            /// <summary>
            /// Resolves the crash reporter from the Mvx container and does nothing if none is
            /// registered. The report call is not awaited.
            /// </summary>
            private async Task SendRaygunReport(FeedException exception)
            {
                if (Mvx.TryResolve(out ICrashReporter crashReporter))
                {
#pragma warning disable 4014
                    crashReporter.ReportError(exception.GetType() + $": {exception.Message}", exception, null, true); // don't await this call, it should be a fire and forget model
#pragma warning restore 4014
                }
            }
        }

        private class FeedFmOutOfMusicListener : Object, IOutOfMusicListener
        {
            private readonly FeedFmServiceAndroid feedFmService;

            public FeedFmOutOfMusicListener(FeedFmServiceAndroid feedFmService)
            {
                this.feedFmService = feedFmService;
            }

            /// <summary>
            /// Emits on stationOutOfMusic, logs the active station's display name, and starts a
            /// tagged crash report without awaiting it.
            /// </summary>
            public void OnOutOfMusic()
            {
                feedFmService.stationOutOfMusic.OnNext(true);
                Log.Info(LogTag, $"Current audio station is out of music. Station: {feedFmService?.ActiveStation?.DisplayName}");
                this.SendManualRaygunReport(new FeedFmOutOfMusicException());
            }

            private async Task SendManualRaygunReport(FeedFmOutOfMusicException exception)
            {
                if (Mvx.TryResolve(out ICrashReporter crashReporter))
                {
                    await crashReporter.ReportError(new List<string> { "FeedFmOutOfMusicTag" }, exception.Message, exception, true, true);
                }
            }
        }

        /// <summary>
        /// Has only a fixed message; it exists to carry the out-of-music event into the crash
        /// report.
        /// </summary>
        private class FeedFmOutOfMusicException : System.Exception
        {
            public override string Message => "FeedFM had an out-of-music event occur";
        }
    }
}
