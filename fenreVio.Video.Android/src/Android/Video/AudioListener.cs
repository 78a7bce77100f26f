/*
 * Listens to player events for an audio player. Loading changes, errors and state changes each
 * build a message under the Video tag and pass it to Log, while every other callback has an empty
 * body. Deriving from Java.Lang.Object lets the instance be handed to the Java side as the
 * listener interface.
 */
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Runtime;
using Com.Google.Android.Exoplayer2;

namespace fenreVio.Android.Video
{
    class AudioListener
        : Java.Lang.Object,
          IPlayerEventListener

    {
        private class LogTag
        {
            public const string Video = "Video";
            public const string Error = "Error";
        }

        public void OnLoadingChanged(bool p0)
        {
            Log(LogTag.Video, "Audio player loading changed, Is Loading: " + p0.ToString());
        }

        public void OnPlayerError(ExoPlaybackException p0)
        {
            Log(LogTag.Video, "Audio player error: " + p0);
        }

        public void OnPlayerStateChanged(bool p0, int p1)
        {
            // Both values are appended with a space between them; for example, true and 3 give
            // "Audio player state changed: True 3", since bool.ToString yields True or False.
            Log(LogTag.Video, "Audio player state changed: " + p0.ToString() + " " + p1);
        }

        public void OnPositionDiscontinuity(int p0)
        {
        }

        public void OnTimelineChanged(Com.Google.Android.Exoplayer2.Timeline p0, Java.Lang.Object p1)
        {
        }

        public void OnTracksChanged(Com.Google.Android.Exoplayer2.Source.TrackGroupArray p0, Com.Google.Android.Exoplayer2.Trackselection.TrackSelectionArray p1)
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

        public void OnTimelineChanged(Com.Google.Android.Exoplayer2.Timeline p0, Java.Lang.Object p1, int p2)
        {
        }

        private void Log(string tag, string message)
        {
        }

    }
}
