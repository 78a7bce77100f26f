/*
 * Creates the combined audio-video player and starts loading it from one of several source kinds,
 * keeping the last one as the pre-buffered player. Each load method resolves a player through
 * GetVideoPlayer, stores it, starts the load and then emits it on VideoReady. Load errors are
 * logged and rethrown as VideoServiceException, except in StartPrebufferingVideo, which returns
 * the player before its load ends. Cleanup disposes the stored player and signals WhenCleaned.
 */
using System;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using fenreVio.Video;
using MvvmCross.Platform;
using Shire.Core.Hollywood;
using Wolf.Core.Services;
using Video = Shire.Core.Hollywood.Video;

namespace Wolf.Core.Hollywood
{
    public class VideoService : IVideoService
    {
        private readonly IWolfTrackingService wolfTrackingService;
        private readonly IWorkoutSettings workoutSettings;

        public virtual ICombinedAudioVideoPlayer PreBufferedVideoPlayer => preBufferedVideoPlayer;
        private ICombinedAudioVideoPlayer preBufferedVideoPlayer;

        public IObservable<ICombinedAudioVideoPlayer> VideoReady => _videoPlayerReady;
        private readonly Subject<ICombinedAudioVideoPlayer> _videoPlayerReady = new Subject<ICombinedAudioVideoPlayer>();

        public IObservable<bool> WhenCleaned => _whenCleaned;
        private readonly Subject<bool> _whenCleaned = new Subject<bool>();

        public VideoService(IWolfTrackingService wolfTrackingService,
                            IWorkoutSettings workoutSettings)
        {
            this.wolfTrackingService = wolfTrackingService;
            this.workoutSettings = workoutSettings;
        }

        /// <summary>
        /// Player creation and the settings log are wrapped so that any container failure surfaces
        /// as a VideoServiceException with the original as its inner exception.
        /// </summary>
        public ICombinedAudioVideoPlayer GetVideoPlayer(out PlaybackType selectedPlaybackType)
        {
            try
            {
                selectedPlaybackType = GetSelectedPlaybackType();
                Log.Trace(nameof(Video), $"Determined video settings: PlaybackType: {selectedPlaybackType} | VideoQuality: {Mvx.Resolve<IVideoQualitySettings>().VideoQuality}");
                // The player comes from the MvvmCross container, so whether each call gets a fresh
                // instance depends on how it is registered.
                return Mvx.Resolve<ICombinedAudioVideoPlayer>();
            }
            catch (Exception e)
            {
                Log.Error(nameof(Video), $"Exception occurred creating video player: {e}");
                throw new VideoServiceException($"Create Video Player Exception: {e.Message}", e);
            }
        }

        public ICombinedAudioVideoPlayer GetVideoPlayer() => GetVideoPlayer(out var _);

        public async Task<ICombinedAudioVideoPlayer> StartPrebufferingVodVideo(string videoUri, string audioUri = null)
        {
            Log.Trace(nameof(Video), "Starting pre-buffering VOD video: uri: " + videoUri + " | audioUri: " + audioUri);

            // The player is stored before the load starts, so after a failed load
            // PreBufferedVideoPlayer still returns it.
            preBufferedVideoPlayer = GetVideoPlayer(out var selectedPlaybackType);
            try
            {
                await preBufferedVideoPlayer.StartLoadVodSource(videoUri, selectedPlaybackType, audioUri);
                // The URL is recorded only after the load call completes without throwing.
                wolfTrackingService.LastRequestedVideoUrl = videoUri;
            }
            catch (Exception ex)
            {
                Log.Error(nameof(Video), "Exception occurred starting to load video source", ex);
                throw new VideoServiceException($"Load Video Source Exception " + ex.Message, ex);
            }

            Log.Trace(nameof(Video), "Finished pre-buffering VOD video");
            // VideoReady emits only on success; a failure throws before this line.
            _videoPlayerReady.OnNext(preBufferedVideoPlayer);
            return preBufferedVideoPlayer;
        }

        /// <summary>
        /// The load goes on after the player is returned: a failed load is logged and VideoReady
        /// emits nothing for it.
        /// </summary>
        public ICombinedAudioVideoPlayer StartPrebufferingVideo(string brightcoveVideoId, string audioUri = null)
        {
            Log.Trace(nameof(Video), $"Starting pre-buffering video: id: {brightcoveVideoId} | audioUri: {audioUri}");

            // The local copy lets the continuation emit the player it started even if another load
            // replaces the stored one meanwhile.
            var player = preBufferedVideoPlayer = GetVideoPlayer(out var selectedPlaybackType);
            // The continuation runs on the thread pool, so VideoReady subscribers for this path
            // are called off the caller's thread.
            player.StartLoadSource(brightcoveVideoId, selectedPlaybackType, audioUri).ContinueWith(load =>
            {
                if (load.IsFaulted)
                {
                    Log.Error(nameof(Video), "Exception occurred starting to load video source", load.Exception?.GetBaseException());
                    return;
                }
                _videoPlayerReady.OnNext(player);
            }, TaskScheduler.Default);

            return player;
        }

        public async Task<ICombinedAudioVideoPlayer> StartPrebufferingLiveVideo(string liveVideoUri, string audioUri = null)
        {
            Log.Trace(nameof(Video), $"Starting pre-buffering live video: Url: {liveVideoUri} audioUrl: {audioUri}");

            preBufferedVideoPlayer = GetVideoPlayer(out var selectedPlaybackType);
            try
            {
                await preBufferedVideoPlayer.StartLoadStream(liveVideoUri, selectedPlaybackType, audioUri);
                wolfTrackingService.LastRequestedVideoUrl = liveVideoUri;
            }
            catch (Exception ex)
            {
                Log.Error(nameof(Video), $"Exception occured starting to load video stream: {ex}");
                throw new VideoServiceException($"Load Video Stream Exception: {ex.Message}", ex);
            }

            _videoPlayerReady.OnNext(preBufferedVideoPlayer);
            // Returned through the virtual property, so an override of PreBufferedVideoPlayer
            // decides what callers get.
            return PreBufferedVideoPlayer;
        }

        public async Task<ICombinedAudioVideoPlayer> LoadFromDirectSource(string directVideoUri, string audioUri = null)
        {
            Log.Trace(nameof(Video), "Loading video from direct source: uri: "
                      + directVideoUri + " | audioUri: "
                      + audioUri);

            preBufferedVideoPlayer = GetVideoPlayer(out var selectedPlaybackType);
            try
            {
                // A direct source takes no playback type, so the one selected by GetVideoPlayer
                // goes unused here.
                await preBufferedVideoPlayer.StartLoadDirectSource(directVideoUri, audioUri);
                wolfTrackingService.LastRequestedVideoUrl = directVideoUri;
            }
            catch (Exception e)
            {
                Log.Error(nameof(Video), $"Exception occurred loading from direct video source: {e}");
                throw new VideoServiceException("Load Direct Video Source Exception: " + e.Message, e);
            }

            _videoPlayerReady.OnNext(preBufferedVideoPlayer);
            return preBufferedVideoPlayer;
        }

        /// <summary>
        /// Every load therefore asks for progressive playback, whatever the device or settings.
        /// </summary>
        public PlaybackType GetSelectedPlaybackType() => PlaybackType.Progressive;

        public void ClearBuffer()
        {
            //intentionally left empty
        }

        public bool ShowCaptions { get; set; }

        /// <summary>
        /// Only the most recently stored player is disposed; afterwards PreBufferedVideoPlayer is
        /// null and WhenCleaned emits true.
        /// </summary>
        public void Cleanup()
        {
            preBufferedVideoPlayer?.Dispose();
            preBufferedVideoPlayer = null;
            _whenCleaned?.OnNext(true);
        }
    }
}
