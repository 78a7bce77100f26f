using System;
using System.Threading.Tasks;
using fenreVio.Video;

namespace Shire.Core.Hollywood
{
    public interface IVideoService
    {
        ICombinedAudioVideoPlayer PreBufferedVideoPlayer { get; }
        /// <summary>
        /// The out parameter gives which playback type was chosen for this player.
        /// </summary>
        ICombinedAudioVideoPlayer GetVideoPlayer(out PlaybackType selectedPlaybackType);
        ICombinedAudioVideoPlayer GetVideoPlayer();
        /// <summary>
        /// Pre-buffering starts before the video is shown. VideoReady signals when a player is
        /// ready.
        /// </summary>
        Task<ICombinedAudioVideoPlayer> StartPrebufferingLiveVideo(string liveVideoUri, string audioUri = null);
        Task<ICombinedAudioVideoPlayer> LoadFromDirectSource(string directVideoUri, string audioUri = null);
        /// <summary>
        /// Starts loading the video with that id (a Brightcove video id) and answers the player at once;
        /// VideoReady tells when the load is done.
        /// </summary>
        ICombinedAudioVideoPlayer StartPrebufferingVideo(string brightcoveVideoId, string audioUri = null);
        Task<ICombinedAudioVideoPlayer> StartPrebufferingVodVideo(string videoUri, string audioUri = null);
        IObservable<ICombinedAudioVideoPlayer> VideoReady { get; }
        IObservable<bool> WhenCleaned { get; }
        PlaybackType GetSelectedPlaybackType();
        bool ShowCaptions { get; set; }

        /// <summary>
        /// ClearBuffer drops buffered video, while Cleanup tears down the players and signals
        /// WhenCleaned.
        /// </summary>
        void ClearBuffer();
        void Cleanup();
    }
}
