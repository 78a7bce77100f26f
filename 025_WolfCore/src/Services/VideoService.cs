/*
 * Creates combined audio/video players through MvvmCross and decides their playback type from
 * local settings. StartPrebufferingVideo and LoadFromDirectSource each store a new player as the
 * pre-buffered one and start loading it; Cleanup signals WhenCleaned and disposes that player.
 * GetSelectedPlaybackType picks HLS when the settings report support and no manual quality is set,
 * otherwise Multi, and may rewrite the stored quality along the way.
 */
using System;
using Analytics.Xamarin.Pcl;
using fenreVio.Api.Brightcove;
using fenreVio.Logger;
using fenreVio.Video;
using MvvmCross.Platform;
using Shire.Core.Services;

namespace Wolf.Core.Services
{
    public class VideoService : IVideoService
    {
        private readonly ILocalSettings localSettings;

        /// <summary>
        /// Set by the two loading methods and released by Cleanup.
        /// </summary>
        private ICombinedAudioVideoPlayer preBufferedVideoPlayer;
        public ICombinedAudioVideoPlayer PreBufferedVideoPlayer => preBufferedVideoPlayer;

        public IObservable<bool> WhenCleaned => _whenCleaned;
        private readonly System.Reactive.Subjects.Subject<bool> _whenCleaned = new System.Reactive.Subjects.Subject<bool>();

        public VideoService(ILocalSettings localSettings)
        {
            this.localSettings = localSettings;
        }

        /// <summary>
        /// Every failure, including a player that cannot be resolved, is rethrown as
        /// FenrevioVideoException, so callers catch a single exception type.
        /// </summary>
        public ICombinedAudioVideoPlayer GetVideoPlayer(out PlaybackType selectedPlaybackType)
        {
            ICombinedAudioVideoPlayer videoPlayer = null;

            try
            {
                selectedPlaybackType = GetSelectedPlaybackType();
                // Mvx.Resolve throws when nothing is registered, and that also ends in the catch
                // below.
                videoPlayer = Mvx.Resolve<ICombinedAudioVideoPlayer>();

                if (videoPlayer == null)
                {
                    Log.Error("Video", "Could not resolve ICombinedAudioVideoPlayer instance.");
                    throw new FenrevioVideoException();
                }

                Log.Trace("Video", $"Determined video settings: PlaybackType: {selectedPlaybackType} | VideoQuality: {localSettings.VideoQuality}");
            }
            catch (Exception ex)
            {
                Log.Error("Video", $"Exception occurred creating video player: {ex}");
                throw new FenrevioVideoException();
            }

            return videoPlayer;
        }

        public ICombinedAudioVideoPlayer GetVideoPlayer()
        {
            // For callers that do not need the playback type.
            return GetVideoPlayer(out _);
        }

        public ICombinedAudioVideoPlayer StartPrebufferingVideo(string brightcoveVideoId, string audioUri = null)
        {
            Log.Trace("Video", $"Starting pre-buffering video: id: {brightcoveVideoId} | audioUri: {audioUri}");
            // Called outside the try, so its FenrevioVideoException reaches the caller unchanged;
            // the stored player is replaced before loading starts.
            preBufferedVideoPlayer = GetVideoPlayer(out var selectedPlaybackType);

            try
            {
                // The type chosen inside GetVideoPlayer is passed on, so the player loads the
                // format the settings selected.
                preBufferedVideoPlayer.StartLoadSource(brightcoveVideoId, selectedPlaybackType, audioUri);
            }
            catch (Exception ex)
            {
                Log.Error("Video", $"Exception occurred starting to load video source: {ex}");
                throw new FenrevioVideoException();
            }

            return preBufferedVideoPlayer;
        }

        public ICombinedAudioVideoPlayer LoadFromDirectSource(string directVideoUri, string audioUri = null)
        {
            Log.Trace("Video", $"Loading video from direct source: uri: {directVideoUri} | audioUri: {audioUri}");
            preBufferedVideoPlayer = GetVideoPlayer(out _);

            try
            {
                preBufferedVideoPlayer.StartLoadDirectSource(directVideoUri, audioUri);
            }
            catch (Exception ex)
            {
                Log.Error("Video", $"Exception occurred loading from direct video source: {ex}");
                throw new FenrevioVideoException();
            }

            return preBufferedVideoPlayer;
        }

        public PlaybackType GetSelectedPlaybackType()
        {
            if (ShouldUseHls())
            {
                return PlaybackType.Hls;
            }

            // Multi playback uses no Auto quality here, so Auto is replaced in settings with
            // Standard; calling this method can therefore change the stored quality.
            if (localSettings.VideoQuality == VideoSource.Quality.Auto)
            {
                localSettings.VideoQuality = VideoSource.Quality.Standard;
            }
            return PlaybackType.Multi;
        }

        private bool ShouldUseHls()
        {
            var supportsHls = localSettings.CheckForHlsSupport() == HlsSupported.Yes;
            Log.Trace("Video", $"VideoService: HLS supported: {supportsHls}");
            // HLS is used when supported unless the user manually left Auto for a fixed quality; a
            // manual change back to Auto keeps HLS.
            return supportsHls && !ShouldUseManualVideoQuality();
        }

        private bool ShouldUseManualVideoQuality()
        {
            return
                localSettings.HasManuallyChangedVideoQualityFromAuto && localSettings.VideoQuality != VideoSource.Quality.Auto;
        }

        public void Cleanup()
        {
            // Subscribers are notified before the player is disposed and the field is cleared.
            _whenCleaned.OnNext(true);
            preBufferedVideoPlayer?.Dispose();
            preBufferedVideoPlayer = null;
        }
    }
}
