/*
 * Supplies combined audio-video players in three ways: by prebuffering from a video id, by loading
 * a direct video URI, or by getting the prebuffered player, with or without its chosen playback
 * type. Cleanup works alongside a stream that reports when cleaning is done.
 */
using fenreVio.Video;
using System;
using System.Reactive.Subjects;
using fenreVio.Api;
using System.Reactive.Threading;
using System.Reactive.Linq;

namespace Shire.Core.Services
{
    public interface IVideoService
    {
        ICombinedAudioVideoPlayer PreBufferedVideoPlayer { get; }

        /// <summary>
        /// Assumes the given preBuffered URI is the one that should be used
        /// </summary>
        ICombinedAudioVideoPlayer GetVideoPlayer(out PlaybackType selectedPlaybackType);

		ICombinedAudioVideoPlayer GetVideoPlayer();

        /// <summary>
        /// audioUri defaults to null, the same as in LoadFromDirectSource.
        /// </summary>
        ICombinedAudioVideoPlayer StartPrebufferingVideo(string brightcoveVideoId, string audioUri = null);

        ICombinedAudioVideoPlayer LoadFromDirectSource(string directVideoUri, string audioUri = null);

        IObservable<bool> WhenCleaned { get; }

        PlaybackType GetSelectedPlaybackType();

		void Cleanup();
    }
}
