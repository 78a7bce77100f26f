/*
 * Receives player event callbacks from an ExoPlayer instance used for audio and turns three of
 * them (loading changes, errors and state changes) into messages passed to the private Log helper
 * under the "Video" tag. Every other callback is accepted and ignored.
 */
using System;
using Android.Util;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Source;
using Com.Google.Android.Exoplayer2.Text;
using Com.Google.Android.Exoplayer2.Trackselection;

namespace fenreVio.Video.Android
{
    /// <summary>
    /// Derives from Java.Lang.Object so the managed class can be handed to the Java player as a
    /// listener implementation.
    /// </summary>
    class AudioListener : Java.Lang.Object, IPlayerEventListener
    {
        public void OnLoadingChanged(bool p0)
        {
            Log("Video", "Audio player loading changed, Is Loading: " + p0);
        }

        public void OnPlayerError(ExoPlaybackException p0)
        {
            Log("Video", "Audio player error: " + p0);
        }

        /// <summary>
        /// Both values are appended to the message with a space between them, so true and 3 give
        /// "Audio player state changed: True 3".
        /// </summary>
        public void OnPlayerStateChanged(bool p0, int p1)
        {
            Log("Video", "Audio player state changed: " + p0 + " " + p1);
        }

        public void OnPositionDiscontinuity(int p0)
        {
        }

        public void OnTracksChanged(TrackGroupArray trackGroups, TrackSelectionArray trackSelections)
        {
        }

        public void OnPlaybackParametersChanged(PlaybackParameters p0)
        {
        }

        public void OnRepeatModeChanged(int p0)
        {
        }

        public void OnSeekProcessed()
        {
        }

        public void OnShuffleModeEnabledChanged(bool p0)
        {
        }

        public void OnTimelineChanged(Timeline timeline, int reason)
        {
        }

        public void OnIsPlayingChanged(bool isPlaying)
        {
        }

        public void OnPlaybackSuppressionReasonChanged(int playbackSuppressionReason)
        {
        }

        private class LogTag
        {
            public const string Video = "Video";
            public const string Error = "Error";
        }

        private void Log(string tag, string message)
        {
        }
    }
}
