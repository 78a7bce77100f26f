/*
 * Logs each media source load event with period, load-info and load-data details formatted by
 * ExoPlayerLogUtil, resolving period ids against the storage's CurrentTimeline. It also keeps load
 * counters in the shared storage. Completed loads are tallied through CountLoadData, while
 * cancels, errors and upstream discards each have their own counter. Load errors are also handed
 * to an owner-supplied exception check and then raise the data-updated callback, which no other
 * event here does.
 */
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Source;
using Java.IO;
using System;
using Shire.Core.Util.Extensions;
using Wolf.Core.Hollywood.Services.MediaAnalyticsLog;

namespace Wolf.Android.Hollywood.Listeners
{
	public class MediaSourceEventListener : Java.Lang.Object, IMediaSourceEventListener
	{
		private readonly AndroidMediaAnalyticsStorage storage;
		private readonly IMediaAnalyticsLogService mediaAnalyticsLogService;
		/// <summary>
		/// Supplied by the owner, it receives each load error's IOException before the error is
		/// logged.
		/// </summary>
		private readonly Action<Exception> checkExceptionDelegate;
		private readonly Action raiseAnalyticsDataUpdatedDelegate;

		public MediaSourceEventListener(AndroidMediaAnalyticsStorage storage, IMediaAnalyticsLogService mediaAnalyticsLogService,
			Action<Exception> checkExceptionDelegate, Action raiseAnalyticsDataUpdatedDelegate)
		{
			this.storage = storage.ThrowIfNull(nameof(storage));
			this.mediaAnalyticsLogService = mediaAnalyticsLogService.ThrowIfNull(nameof(mediaAnalyticsLogService));
			this.checkExceptionDelegate = checkExceptionDelegate.ThrowIfNull(nameof(checkExceptionDelegate));
			this.raiseAnalyticsDataUpdatedDelegate = raiseAnalyticsDataUpdatedDelegate.ThrowIfNull(nameof(raiseAnalyticsDataUpdatedDelegate));
		}

		public void OnDownstreamFormatChanged(int windowIndex, MediaSourceMediaPeriodId mediaPeriodId, MediaLoadData mediaLoadData)
		{
			// The timeline is read when the event arrives, so the period description reflects
			// whatever timeline the storage holds at that moment.
			mediaAnalyticsLogService.WriteToLog("OnDownstreamFormatChanged",
				ExoPlayerLogUtil.GetMediaPeriodIdStr(mediaPeriodId, storage.CurrentTimeline) +
				"\n\t" + ExoPlayerLogUtil.GetMediaLoadDataStr(mediaLoadData));
		}

		public void OnLoadCanceled(int windowIndex, MediaSourceMediaPeriodId mediaPeriodId, LoadEventInfo loadEventInfo, MediaLoadData mediaLoadData)
		{
			storage.Data.LoadCancelCount++;
			mediaAnalyticsLogService.WriteToLog("OnLoadCanceled",
				ExoPlayerLogUtil.GetMediaPeriodIdStr(mediaPeriodId, storage.CurrentTimeline) +
				"\n\t" + ExoPlayerLogUtil.GetLoadEventInfoStr(loadEventInfo) +
				"\n\t" + ExoPlayerLogUtil.GetMediaLoadDataStr(mediaLoadData));
		}

		public void OnLoadCompleted(int windowIndex, MediaSourceMediaPeriodId mediaPeriodId, LoadEventInfo loadEventInfo, MediaLoadData mediaLoadData)
		{
			// Only completed loads are passed to CountLoadData, which receives both the event info
			// and the load data; started loads are just logged.
			storage.Data.CountLoadData(loadEventInfo, mediaLoadData);
			mediaAnalyticsLogService.WriteToLog("OnLoadCompleted",
				ExoPlayerLogUtil.GetMediaPeriodIdStr(mediaPeriodId, storage.CurrentTimeline) +
				"\n\t" + ExoPlayerLogUtil.GetLoadEventInfoStr(loadEventInfo) +
				"\n\t" + ExoPlayerLogUtil.GetMediaLoadDataStr(mediaLoadData));
		}

		public void OnLoadError(int windowIndex, MediaSourceMediaPeriodId mediaPeriodId, LoadEventInfo loadEventInfo, MediaLoadData mediaLoadData, IOException error, bool wasCancelled)
		{
			storage.Data.LoadErrorCount++;
			// The exception check runs before logging, and the data-updated callback runs last,
			// after LoadErrorCount has already been incremented.
			checkExceptionDelegate(error);
			mediaAnalyticsLogService.WriteToLog("OnLoadError",
				$"\n\twindowIndex: {windowIndex}" + 
				"\n\t" + ExoPlayerLogUtil.GetMediaPeriodIdStr(mediaPeriodId, storage.CurrentTimeline) +
				"\n\t" + ExoPlayerLogUtil.GetLoadEventInfoStr(loadEventInfo) +
				"\n\t" + ExoPlayerLogUtil.GetMediaLoadDataStr(mediaLoadData) +
				$"\n\twasCancelled: {wasCancelled}" +
				$"\n\t{error}");
			raiseAnalyticsDataUpdatedDelegate();
		}

		public void OnLoadStarted(int windowIndex, MediaSourceMediaPeriodId mediaPeriodId, LoadEventInfo loadEventInfo, MediaLoadData mediaLoadData)
		{
			// Unlike the completed and cancelled entries, the started and discarded entries begin
			// with a line break, so the period id starts on its own indented line.
			mediaAnalyticsLogService.WriteToLog("OnLoadStarted", "\n\t" +
				ExoPlayerLogUtil.GetMediaPeriodIdStr(mediaPeriodId, storage.CurrentTimeline) +
				"\n\t" + ExoPlayerLogUtil.GetLoadEventInfoStr(loadEventInfo) +
				"\n\t" + ExoPlayerLogUtil.GetMediaLoadDataStr(mediaLoadData));
		}

		public void OnUpstreamDiscarded(int windowIndex, MediaSourceMediaPeriodId mediaPeriodId, MediaLoadData mediaLoadData)
		{
			// Upstream discards carry no LoadEventInfo, so only the period and load data are
			// logged.
			storage.Data.UpstreamDiscardCount++;
			mediaAnalyticsLogService.WriteToLog("OnUpstreamDiscarded", "\n\t" +
				ExoPlayerLogUtil.GetMediaPeriodIdStr(mediaPeriodId, storage.CurrentTimeline) +
				"\n\t" + ExoPlayerLogUtil.GetMediaLoadDataStr(mediaLoadData));
		}
	}
}
