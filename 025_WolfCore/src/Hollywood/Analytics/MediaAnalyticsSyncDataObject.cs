/*
 * Holds playback statistics for media analytics: audio and video buffer counts, stutter counts by
 * cause, buffering times, Wi-Fi figures and caption problem counts. UpdateMediaProperties copies
 * the player's counters, quality and playback type on the main thread through the Mvx dispatcher.
 * If no dispatcher resolves, those values stay as they were. Callers set the remaining members
 * directly, and TotalTimeSpentBuffering records its first assigned value as the initial buffering
 * time.
 */
using fenreVio.Video;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using System;

namespace Wolf.Core.Hollywood.Analytics
{
    public class MediaAnalyticsSyncDataObject
    {
        public int VideoRenderedOutputBufferCount { get; private set; }
        public int VideoSkippedOutputBufferCount { get; private set; }
        public int VideoDroppedBufferCount { get; private set; }
        public int VideoMaxConsecutiveDroppedBufferCount { get; private set; }

        public int AudioRenderedOutputBufferCount { get; private set; }
        public int AudioSkippedOutputBufferCount { get; private set; }
        public int AudioDroppedBufferCount { get; private set; }
        public int AudioMaxConsecutiveDroppedBufferCount { get; private set; }

        /// <summary>
        /// Sum of the six stutter causes, recomputed on every read from the counts most recently
        /// copied from the player.
        /// </summary>
        public int VideoStutteringCount =>
            VideoStutteredPeriodTransitionCount +
            VideoStutteredSeekCount +
            VideoStutteredSeekAdjustmentCount +
            VideoStutteredAdInsertionCount +
            VideoStutteredInternalCount +
            VideoStutteredUnknownCount;

        public int VideoStutteredPeriodTransitionCount { get; private set; }
        public int VideoStutteredSeekCount { get; private set; }
        public int VideoStutteredSeekAdjustmentCount { get; private set; }
        public int VideoStutteredAdInsertionCount { get; private set; }
        public int VideoStutteredInternalCount { get; private set; }
        public int VideoStutteredUnknownCount { get; private set; }

        public DateTime BufferingEventStarted { get; set; }

        /// <summary>
        /// Stays null until the first set, which is how the setter recognises the first assignment;
        /// the getter reports zero until then.
        /// </summary>
        private TimeSpan? _totalTimeSpentBuffering;
        public TimeSpan TotalTimeSpentBuffering
        {
            get => _totalTimeSpentBuffering ?? TimeSpan.Zero;
            set
            {
                // Only the first assignment, for example 3 s, becomes the initial buffering time.
                // A later set such as 7 s changes only the total.
                if (_totalTimeSpentBuffering == null)
                    TimeSpentOnInitialBuffering = value;

                _totalTimeSpentBuffering = value;
            }
        }

        public TimeSpan TimeSpentOnInitialBuffering { get; private set; }

        public bool BadConnectWarningDisplayed { get; set; }

        public int WifiDisconnects { get; set; }
        public double SumWifiConnectionStrengths { get; set; }
        public int TotalBufferAttempts { get; set; }

        /// <summary>
        /// Divides as doubles, so zero attempts gives NaN or infinity rather than throwing. For
        /// example, strengths summing 150 over 3 attempts give 50.
        /// </summary>
        public double AvgWifiStrength => SumWifiConnectionStrengths / TotalBufferAttempts;

        public int CaptionsAreInTroubleCount { get; set; }
        public int CaptionsAreMalformedCount { get; set; }

        public void UpdateMediaProperties(ICombinedAudioVideoPlayer videoPlayer)
        {
            // A null player leaves every property unchanged.
            if (videoPlayer == null)
                return;

            if (Mvx.TryResolve(out IMvxMainThreadDispatcher mainMvxThread))
                mainMvxThread.RequestMainThreadAction(() =>
                {
                    // ObjectDisposedException is swallowed, so if the player is disposed before
                    // the queued action finishes, the fields copied before the exception keep
                    // their new values and the rest keep their old ones.
                    try
                    {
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

                        VideoStutteredPeriodTransitionCount = videoPlayer.VideoStutteredPeriodTransitionCount;
                        VideoStutteredSeekCount = videoPlayer.VideoStutteredSeekCount;
                        VideoStutteredSeekAdjustmentCount = videoPlayer.VideoStutteredSeekAdjustmentCount;
                        VideoStutteredAdInsertionCount = videoPlayer.VideoStutteredAdInsertionCount;
                        VideoStutteredInternalCount = videoPlayer.VideoStutteredInternalCount;
                        VideoStutteredUnknownCount = videoPlayer.VideoStutteredUnknownCount;
                    }
                    catch (ObjectDisposedException)
                    { }
                });
        }

        public string VideoQuality { get; private set; }
        public string PlaybackType { get; private set; }
    }
}
