/*
 * Receives ExoPlayer video renderer callbacks, writes the ones it handles to the media analytics
 * log, and updates the AndroidMediaAnalyticsStorage it is given. Dropped frames add to the stored
 * count and then fire the analytics-updated delegate. The first rendered frame during an initial
 * load records the load time, measured from storage.InitialLoadStartTime, and then fires the
 * first-frame delegate. Most other callbacks only log, and a few are empty. The storage is shared
 * state: its IsInitialLoad flag and start time must be set before the first frame renders for the
 * recorded time to be meaningful.
 */
using System;
using Android.Runtime;
using Android.Views;
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Decoder;
using Com.Google.Android.Exoplayer2.Video;
using fenreVio.Logger;
using Shire.Core.Util.Extensions;
using Wolf.Core.Hollywood.Services.MediaAnalyticsLog;

namespace Wolf.Android.Hollywood.Listeners
{
    public class VideoRendererEventListener : Java.Lang.Object, IVideoRendererEventListener
    {
        private readonly AndroidMediaAnalyticsStorage storage;
        private readonly IMediaAnalyticsLogService mediaAnalyticsLogService;
        /// <summary>
        /// Invoked after every dropped-frame update so listeners can re-read storage.Data.
        /// </summary>
        private readonly Action raiseAnalyticsDataUpdatedDelegate;
        /// <summary>
        /// Invoked at most once per initial load, after InitialLoadTimeMs has been written.
        /// </summary>
        private readonly Action raiseFirstFrameRenderedDelegate;

        public VideoRendererEventListener(AndroidMediaAnalyticsStorage storage,
                                          IMediaAnalyticsLogService mediaAnalyticsLogService,
                                          Action raiseAnalyticsDataUpdatedDelegate,
                                          Action raiseFirstFrameRenderedDelegate)
        {
            this.storage = storage.ThrowIfNull(nameof(storage));
            this.mediaAnalyticsLogService = mediaAnalyticsLogService.ThrowIfNull(nameof(mediaAnalyticsLogService));
            this.raiseAnalyticsDataUpdatedDelegate = raiseAnalyticsDataUpdatedDelegate.ThrowIfNull(nameof(raiseAnalyticsDataUpdatedDelegate));
            this.raiseFirstFrameRenderedDelegate = raiseFirstFrameRenderedDelegate.ThrowIfNull(nameof(raiseFirstFrameRenderedDelegate));
        }

        public void OnDroppedFrames(int count, long elapsedMs)
        {
            // The count is added, not assigned, so DroppedFrameCount is a running total: callbacks
            // reporting 3 and then 5 raise it by 8.
            storage.Data.DroppedFrameCount += count;
            mediaAnalyticsLogService.WriteToLog(nameof(OnDroppedFrames), $"count: {count}, elapsedMs: {elapsedMs}");
            raiseAnalyticsDataUpdatedDelegate();
        }

        /// <summary>
        /// The surface state is logged on every call, even when the initial load has already been
        /// recorded.
        /// </summary>
        public void OnRenderedFirstFrame(Surface surface)
        {
            if (surface == null)
            {
                mediaAnalyticsLogService.WriteToLog(nameof(OnRenderedFirstFrame), $"surface is null");
            }
            else
            {
                mediaAnalyticsLogService.WriteToLog(nameof(OnRenderedFirstFrame), $"isValid: {surface.IsValid}");
            }

            // Later first-frame callbacks stop here once the initial load has been recorded.
            if (!storage.IsInitialLoad)
            {
                return;
            }

            // The flag is cleared before the time is computed and the delegate runs, so any
            // repeated callback returns early and the delegate fires once per initial load.
            storage.IsInitialLoad = false;
            // Elapsed local wall-clock time: a start of 10:00:00.000 and a first frame at
            // 10:00:01.250 store 1250 ms.
            storage.Data.InitialLoadTimeMs = DateTime.Now.Subtract(storage.InitialLoadStartTime).TotalMilliseconds;
            mediaAnalyticsLogService.WriteToLog(nameof(OnRenderedFirstFrame), "");
            raiseFirstFrameRenderedDelegate();
        }

        public void OnVideoDecoderInitialized(string decoderName, long initializedTimestampMs, long initializationDurationMs)
        {
            mediaAnalyticsLogService
                .WriteToLog(nameof(OnVideoDecoderInitialized), $"decoderName: {decoderName}, " +
                                                               $"initializedTimestampMs: {initializedTimestampMs}, " +
                                                               $"initializationDurationMs: {initializationDurationMs}");
        }

        public void OnVideoDecoderReleased(string decoderName)
        {
        }

        public void OnVideoDisabled(DecoderCounters counters)
        {
            // ExoPlayerLogUtil formats the decoder counters into the log text.
            mediaAnalyticsLogService.WriteToLog(nameof(OnVideoDisabled), ExoPlayerLogUtil.GetDecoderCountersStr(counters));
        }

        public void OnVideoEnabled(DecoderCounters counters)
        {
            mediaAnalyticsLogService.WriteToLog(nameof(OnVideoEnabled), ExoPlayerLogUtil.GetDecoderCountersStr(counters));
        }

        public void OnVideoFrameProcessingOffset(long totalProcessingOffsetUs, int frameCount)
        {
        }

        /// <summary>
        /// The deprecated single-argument overload does nothing; format changes are logged only by
        /// the two-argument overload below.
        /// </summary>
        [Obsolete("deprecated")]
        public void OnVideoInputFormatChanged(Format format)
        {
        }

        public void OnVideoInputFormatChanged(Format format, DecoderReuseEvaluation decoderReuseEvaluation)
        {
            // Only the format is logged; the decoder reuse evaluation is ignored.
            mediaAnalyticsLogService.WriteToLog("OnVideoInputFormatChanged", ExoPlayerLogUtil.GetFormatStr(format));
        }

        public void OnVideoSizeChanged(int width, int height, int unappliedRotationDegrees, float pixelWidthHeightRatio)
        {
            // The size is logged as "(widthxheight)", e.g. "(1920x1080)", followed by the rotation
            // and pixel aspect ratio.
            mediaAnalyticsLogService
                .WriteToLog("OnVideoSizeChanged", $"({width}x{height}), " +
                                                  $"unappliedRotationDegrees: {unappliedRotationDegrees}, " +
                                                  $"pixelWidthHeightRatio: {pixelWidthHeightRatio}");
        }
    }
}
