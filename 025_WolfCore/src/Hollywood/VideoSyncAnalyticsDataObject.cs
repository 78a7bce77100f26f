/*
 * Gathers playback analytics for one video: snapshots of the player's audio and video buffer
 * counters, quality and playback type, plus buffering times, Wi-Fi strength totals and caption
 * problem counts that callers set. UpdateVideoProperties copies the player values whenever it is
 * called, and TotalTimeSpentBuffering also records the first value it is given as the initial
 * buffering time.
 */
using System;
using fenreVio.Video;

namespace Wolf.Core.Hollywood
{
    public class VideoSyncAnalyticsDataObject
    {
        public int VideoRenderedOutputBufferCount { get; private set; }
        public int VideoSkippedOutputBufferCount { get; private set; }
        public int VideoDroppedBufferCount { get; private set; }
        public int VideoMaxConsecutiveDroppedBufferCount { get; private set; }

        public int AudioRenderedOutputBufferCount { get; private set; }
        public int AudioSkippedOutputBufferCount { get; private set; }
        public int AudioDroppedBufferCount { get; private set; }
        public int AudioMaxConsecutiveDroppedBufferCount { get; private set; }

        public DateTime BufferingEventStarted { get; set; }
        
        public double SumWifiConnectionStrengths { get; set; }
        public int TotalBufferAttempts { get; set; }
        public string VideoQuality { get; private set; }
        public string PlaybackType { get; private set; }

        /// <summary>
        /// Stays null until the first assignment, which is how the setter recognizes the initial
        /// buffering figure.
        /// </summary>
        private TimeSpan? _totalTimeSpentBuffering = null;
        public TimeSpan TotalTimeSpentBuffering
        {
            get { return _totalTimeSpentBuffering ?? default(TimeSpan); }
            set
            {
                // The first value written is also kept as the initial time; setting 3 s then 10 s
                // leaves initial 3 s and total 10 s.
                if (!_totalTimeSpentBuffering.HasValue) TimeSpentOnInitialBuffering = value;
                _totalTimeSpentBuffering = value;
            }
        }
        public TimeSpan TimeSpentOnInitialBuffering { get; private set; }

        //webview video control
        public bool BadConnectWarningDisplayed { get; set; }

        //captions
        public int WifiDisconnects { get; set; }
        public int CaptionsAreInTroubleCount { get; set; }

        public int CaptionsAreMalformedCount { get; set; }

        /// <summary>
        /// Mean strength per buffer attempt; with zero attempts, double division yields NaN or
        /// infinity rather than throwing.
        /// </summary>
        public double AvgWifiStrength => SumWifiConnectionStrengths / TotalBufferAttempts;

        /// <summary>
        /// Overwrites the fields with the player's current values; a null player leaves every value
        /// as it was.
        /// </summary>
        public void UpdateVideoProperties(ICombinedAudioVideoPlayer videoPlayer)
        {
            try
            {
                if (videoPlayer == null) return;

                VideoQuality = videoPlayer.SelectedVideoQuality.ToString();
                PlaybackType = videoPlayer.SelectedPlaybackType.ToString();

                VideoRenderedOutputBufferCount = videoPlayer.VideoRenderedOutputBufferCount;
                VideoSkippedOutputBufferCount = videoPlayer.VideoSkippedOutputBufferCount;
                VideoDroppedBufferCount = videoPlayer.VideoDroppedBufferCount;
                VideoMaxConsecutiveDroppedBufferCount = videoPlayer.VideoMaxConsecutiveDroppedBufferCount;

                AudioRenderedOutputBufferCount = videoPlayer.AudioRenderedOutputBufferCount;
                AudioSkippedOutputBufferCount = videoPlayer.AudioSkippedOutputBufferCount;
                AudioDroppedBufferCount = videoPlayer.AudioDroppedBufferCount;
                AudioMaxConsecutiveDroppedBufferCount = videoPlayer.AudioMaxConsecutiveDroppedBufferCount;
            }
            catch(ObjectDisposedException)
            {
                // The player may already be released; the data is not needed at this point
                return;
            }
        }
    }
}
