/*
 * Records video rendering events for media analytics. The first rendered frame sets the initial
 * load time on the shared storage and fires the given delegate, and video size changes are logged
 * with their rotation and pixel ratio.
 */
using System;
using Com.Google.Android.Exoplayer2.Video;
using Shire.Core.Util.Extensions;
using Wolf.Core.Hollywood.Services.MediaAnalyticsLog;

namespace Wolf.Android.Hollywood.Listeners
{
    public class VideoListener : Java.Lang.Object, IVideoListener
    {
        private readonly AndroidMediaAnalyticsStorage storage;
        private readonly IMediaAnalyticsLogService mediaAnalyticsLogService;
        private readonly Action raiseFirstFrameRenderedDelegate;

        public VideoListener(AndroidMediaAnalyticsStorage storage,
            IMediaAnalyticsLogService mediaAnalyticsLogService,
            Action raiseFirstFrameRenderedDelegate)
        {
            this.storage = storage.ThrowIfNull(nameof(storage));
            this.mediaAnalyticsLogService = mediaAnalyticsLogService.ThrowIfNull(nameof(mediaAnalyticsLogService));
            this.raiseFirstFrameRenderedDelegate = raiseFirstFrameRenderedDelegate.ThrowIfNull(nameof(raiseFirstFrameRenderedDelegate));
        }

        /// <summary>
        /// The load time is recorded only while IsInitialLoad is set, and the flag is cleared
        /// first, so later first-frame events keep the original value; the log entry and the
        /// delegate run on every call. For example, a frame rendered 1.25 s after
        /// InitialLoadStartTime stores 1250.
        /// </summary>
        public void OnRenderedFirstFrame()
        {
            if (storage.IsInitialLoad)
            {
                storage.IsInitialLoad = false;
                storage.Data.InitialLoadTimeMs = DateTime.Now.Subtract(storage.InitialLoadStartTime).TotalMilliseconds;
            }
            
            mediaAnalyticsLogService.WriteToLog(nameof(OnRenderedFirstFrame), "");
            raiseFirstFrameRenderedDelegate();
        }

        public void OnSurfaceSizeChanged(int width, int height)
        {
        }

        public void OnVideoSizeChanged(int width, int height, int unappliedRotationDegrees, float pixelWidthHeightRatio)
        {
            mediaAnalyticsLogService.WriteToLog(nameof(OnVideoSizeChanged), $"({width}x{height}), unappliedRotationDegrees: {unappliedRotationDegrees}, pixelWidthHeightRatio: {pixelWidthHeightRatio}");
        }
    }
}
