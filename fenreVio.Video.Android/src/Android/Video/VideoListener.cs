/*
 * Receives ExoPlayer events for the video player and turns two of them into Rx streams: errors are
 * pushed onto one subject, and reaching the ended state onto another. All other events are only
 * logged or ignored. Callers subscribe through the two observable properties. The class also
 * builds a multi-line diagnostic string from the CombinedAudioVideoPlayer it was given, covering
 * play state, video format, decoder buffer counts and bandwidth estimate.
 */
using System;
using System.Reactive.Subjects;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Decoder;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Trackselection;
using fenreVio.Logger;
using MathNet.Numerics;

namespace fenreVio.Android.Video
{
    public class VideoListener : Java.Lang.Object, IPlayerEventListener
    {
        /// <summary>
        /// Plain subjects keep no history, so a subscriber sees only errors or completions raised
        /// after it subscribes.
        /// </summary>
        private readonly Subject<Exception> _videoErrorOccured = new Subject<Exception>();
        private readonly Subject<bool> _videoPlaybackCompleted = new Subject<bool>();
        private readonly CombinedAudioVideoPlayer avPlayer;
        private const string Tag = "Video";

        public IObservable<Exception> VideoErrorOccured => _videoErrorOccured;
        public IObservable<bool> VideoPlaybackCompleted => _videoPlaybackCompleted;

        public VideoListener(CombinedAudioVideoPlayer avPlayer)
        {
            this.avPlayer = avPlayer;
        }

        public void OnLoadingChanged(bool p0)
        {
            Log.Trace(Tag, $"Video player loading changed, Is Loading: {p0}");
        }

        public void OnPlayerError(ExoPlaybackException p0)
        {
            Log.Error(Tag, "Video player error", p0);
            _videoErrorOccured.OnNext(p0);
        }

        /// <summary>
        /// ExoPlayerState throws for any state outside the four known ones. That throw happens
        /// while the log message is built, before the ended check runs.
        /// </summary>
        public void OnPlayerStateChanged(bool p0, int p1)
        {
            Log.Trace(Tag, $"Video player state changed: loading={p0} state={ExoPlayerState(p1)}");
            // Completion fires each time the state reaches ended, and the value pushed is always
            // true.
            if (p1 == IPlayer.StateEnded)
            {
                _videoPlaybackCompleted.OnNext(true);
            }
        }

        public void OnPlaybackParametersChanged(PlaybackParameters p0)
        {
            //No-op
        }

        public void OnPositionDiscontinuity(int p0)
        {
            //No-op
        }

        public void OnRepeatModeChanged(int p0)
        {
            //No-op
        }

        /// <summary>
        /// Two OnTimelineChanged overloads exist, with and without the trailing int, and both do
        /// nothing.
        /// </summary>
        public void OnTimelineChanged(Timeline p0, Java.Lang.Object p1)
        {
            //No-op
        }

        public void OnTracksChanged(TrackGroupArray p0, TrackSelectionArray p1)
        {
            //No-op
        }

        public void OnSeekProcessed()
        {
            //No-op
        }

        public void OnShuffleModeEnabledChanged(bool p0)
        {
            //No-op
        }

        public void OnTimelineChanged(Timeline p0, Java.Lang.Object p1, int p2)
        {
            //No-op
        }

        /// <summary>
        /// Used only for log text; unlike GetStateName it throws rather than returning a fallback
        /// label.
        /// </summary>
        private static string ExoPlayerState(int playerState)
        {
            switch (playerState)
            {
                case IPlayer.StateIdle:
                    return "ExoPlayer.StateIdle";
                case IPlayer.StateBuffering:
                    return "ExoPlayer.StateBuffering";
                case IPlayer.StateReady:
                    return "ExoPlayer.StateReady";
                case IPlayer.StateEnded:
                    return "ExoPlayer.StateEnded";
                default:
                    throw new Exception($"Unknown ExoPlayer state: {playerState}");
            }
        }
        /// <summary>
        /// The parameter is nullable because callers pass a null-conditional chain. A missing
        /// player gives null, which falls through to "unknown".
        /// </summary>
        private string GetStateName(int? playbackState)
        {
            switch (playbackState)
            {
                case IPlayer.StateIdle:
                    return "idle";
                case IPlayer.StateBuffering:
                    return "buffering";
                case IPlayer.StateReady:
                    return "ready";
                case IPlayer.StateEnded:
                    return "ended";
                default:
                    return "unknown";
            }
        }


        /// <summary>
        /// If avPlayer or its VideoPlayer is null, the playWhenReady value renders as empty text
        /// and the state as "unknown".
        /// </summary>
        private string GetPlayerStateString()
        {
            return $"playWhenReady: {avPlayer?.VideoPlayer?.PlayWhenReady} playbackState: {GetStateName(avPlayer?.VideoPlayer?.PlaybackState)}";
        }

        /// <summary>
        /// Dereferences avPlayer and VideoPlayer directly, so both must be non-null when this is
        /// called.
        /// </summary>
        private string GetPlayerWindowIndexString()
        {
            return " window:" + avPlayer.VideoPlayer.CurrentWindowIndex;
        }

        /// <summary>
        /// Returns an empty string when no video format is available. Otherwise it returns
        /// something like "State: playWhenReady: True playbackState: ready\nvideo/avc(id:1
        /// r:1920x1080 rb:120 sb:0 db:2 mcdb:1\nbitrate estimate: 2500000)".
        /// </summary>
        public string GetVideoString()
        {
            var f = avPlayer?.VideoPlayer?.VideoFormat;
            if (f == null) return string.Empty;

            // A null estimate concatenates as empty text after "bitrate estimate: ".
            var bv = avPlayer?.bandWidthMeter?.BitrateEstimate;

            return "State: " + GetPlayerStateString()
                    + "\n" + f?.SampleMimeType +
                    "(id:" + f?.Id + " r:" + f?.Width + "x" + f?.Height +
                    GetPixelAspectRatioString(f?.PixelWidthHeightRatio ?? -1) +
                    GetDecoderCountersBufferCountString(avPlayer?.VideoPlayer?.VideoDecoderCounters) +
                    "\nbitrate estimate: " + bv + ")";
        }

        /// <summary>
        /// Null counters, for example before a decoder exists, add nothing to the string.
        /// </summary>
        private static string GetDecoderCountersBufferCountString(DecoderCounters counters)
        {
            if (counters == null)
            {
                return string.Empty;
            }

            // Called before reading the counts so that values updated on the playback thread are
            // visible here.
            counters.EnsureUpdated();
            return " rb:" + counters.RenderedOutputBufferCount
                    + " sb:" + counters.SkippedOutputBufferCount
                    + " db:" + counters.DroppedBufferCount
                    + " mcdb:" + counters.MaxConsecutiveDroppedBufferCount;
        }

        /// <summary>
        /// Omits the segment for the -1 sentinel and for square pixels (1). AlmostEqual absorbs
        /// float rounding, and 1.3333 becomes " par:1.33".
        /// </summary>
        private static string GetPixelAspectRatioString(float pixelAspectRatio)
        {
            return Precision.AlmostEqual(pixelAspectRatio, -1f) || Precision.AlmostEqual(pixelAspectRatio, 1f)
                ? string.Empty : " par:" + string.Format("{0:0.00}", pixelAspectRatio);
        }
    }
}
