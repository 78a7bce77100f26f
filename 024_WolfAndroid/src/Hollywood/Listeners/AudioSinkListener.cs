/*
 * Counts audio sink position discontinuities and underruns into the shared analytics storage and
 * logs them, along with skip-silence changes. The error, offload and position-advancing callbacks
 * do nothing.
 */
using Com.Google.Android.Exoplayer2.Audio;
using Shire.Core.Util.Extensions;
using Wolf.Core.Hollywood.Services.MediaAnalyticsLog;

namespace Wolf.Android.Hollywood.Listeners
{
	public class AudioSinkListener : Java.Lang.Object, IAudioSinkListener
	{
		private readonly AndroidMediaAnalyticsStorage storage;
		private readonly IMediaAnalyticsLogService mediaAnalyticsLogService;

		public AudioSinkListener(AndroidMediaAnalyticsStorage storage, IMediaAnalyticsLogService mediaAnalyticsLogService)
		{
			this.storage = storage.ThrowIfNull(nameof(storage));
			this.mediaAnalyticsLogService = mediaAnalyticsLogService.ThrowIfNull(nameof(mediaAnalyticsLogService));
		}

		public void OnPositionDiscontinuity()
		{
			// The counter is incremented before logging, and the log entry has an empty detail
			// string because this callback has no arguments.
			storage.Data.AudioPositionDiscontinuityCount++;
			mediaAnalyticsLogService.WriteToLog("OnPositionDiscontinuity", "");
		}

		public void OnSkipSilenceEnabledChanged(bool skipSilenceEnabled)
		{
			mediaAnalyticsLogService.WriteToLog("OnSkipSilenceEnabledChanged",
					$"skipSilenceEnabled: {skipSilenceEnabled}");
		}

		public void OnUnderrun(int bufferSize, long bufferSizeMs, long elapsedSinceLastFeedMs)
		{
			// Adds to the same AudioUnderrunCount that AudioRendererEventListener.OnAudioUnderrun
			// increments.
			storage.Data.AudioUnderrunCount++;
			mediaAnalyticsLogService.WriteToLog("OnUnderrun",
				$"bufferSize: {bufferSize}, bufferSizeMs: {bufferSizeMs}, elapsedSinceLastFeedMs: {elapsedSinceLastFeedMs}");
		}

		public void OnAudioSinkError(Java.Lang.Exception audioSinkError)
		{

		}

		public void OnOffloadBufferEmptying()
		{

		}

		public void OnOffloadBufferFull(long bufferEmptyingDeadlineMs)
		{

		}

		public void OnPositionAdvancing(long playoutStartSystemTimeMs)
		{

		}
	}
}
