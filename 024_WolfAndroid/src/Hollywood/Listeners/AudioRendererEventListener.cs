/*
 * Turns audio renderer callbacks into playback analytics kept in a shared
 * AndroidMediaAnalyticsStorage, and logs each event it handles. Decoder initialization clears the
 * initial-load flag. After that, a disable marks the start of a stall and bumps the stall count,
 * and the next enable closes the stall and adds its wall-clock length to the total. Underruns are
 * counted and format changes are logged, while several callbacks are left empty.
 */
using Com.Google.Android.Exoplayer2;
using Com.Google.Android.Exoplayer2.Audio;
using Com.Google.Android.Exoplayer2.Decoder;
using Shire.Core.Util.Extensions;
using System;
using Wolf.Core.Hollywood.Services.MediaAnalyticsLog;

namespace Wolf.Android.Hollywood.Listeners
{
	public class AudioRendererEventListener : Java.Lang.Object, IAudioRendererEventListener
	{
		private readonly AndroidMediaAnalyticsStorage storage;
		private readonly IMediaAnalyticsLogService mediaAnalyticsLogService;

		public AudioRendererEventListener(AndroidMediaAnalyticsStorage storage, IMediaAnalyticsLogService mediaAnalyticsLogService)
		{
			this.storage = storage.ThrowIfNull(nameof(storage));
			this.mediaAnalyticsLogService = mediaAnalyticsLogService.ThrowIfNull(nameof(mediaAnalyticsLogService));
		}

		public void OnAudioDecoderInitialized(string decoderName, long initializedTimestampMs, long initializationDurationMs)
		{
			// Clearing this flag lets later OnAudioDisabled calls count as stalls, so disables
			// before the first decoder initialization are never counted.
			storage.IsAudioInitialLoad = false;

			mediaAnalyticsLogService.WriteToLog("OnAudioDecoderInitialized",
				$"decoderName: {decoderName}, initializedTimestampMs: {initializedTimestampMs}, initializationDurationMs: {initializationDurationMs}");
		}

		public void OnAudioDecoderReleased(string decoderName)
		{
		}

		public void OnAudioDisabled(DecoderCounters counters)
		{
			// The IsAudioStalled check keeps a second disable during one stall from restarting the
			// timer or counting the stall twice.
			if (!storage.IsAudioInitialLoad && !storage.IsAudioStalled)
			{
				storage.IsAudioStalled = true;
				storage.AudioStallStartTime = DateTime.Now;
				storage.Data.AudioPlaybackStallCount++;

				mediaAnalyticsLogService.WriteToLog("OnAudioDisabled",
					$"!!!! AUDIO STALL DETECTED !!!!");
			}

			mediaAnalyticsLogService.WriteToLog("OnAudioDisabled", counters?.ToString());
		}

		public void OnAudioEnabled(DecoderCounters counters)
		{
			//If we had a stall we should note the length of the stall here
			if (storage.IsAudioStalled)
			{
				storage.IsAudioStalled = false;

				// Uses local DateTime.Now like the start time, so a stall that began 2.5 s before
				// this enable adds 2500 ms to the total.
				var durationMs = DateTime.Now.Subtract(storage.AudioStallStartTime).TotalMilliseconds;
				storage.Data.TotalAudioStallBufferingTimeMs += durationMs;

				mediaAnalyticsLogService.WriteToLog("OnAudioEnabled",
					$"!!!! AUDIO STALL ENDED !!!! Stall Elapsed Time (ms): {durationMs}");
			}

			mediaAnalyticsLogService.WriteToLog("OnAudioEnabled", counters?.ToString());
		}

		[Obsolete("deprecated")]
		public void OnAudioInputFormatChanged(Format format)
		{

		}

		public void OnAudioInputFormatChanged(Format format, DecoderReuseEvaluation decoderReuseEvaluation)
		{
			// Only this two-argument overload logs; the obsolete one-argument overload does
			// nothing.
			mediaAnalyticsLogService.WriteToLog("OnAudioInputFormatChanged", ExoPlayerLogUtil.GetFormatStr(format));
		}

		public void OnAudioPositionAdvancing(long playoutStartSystemTimeMs)
		{
		}

		public void OnAudioSinkError(Java.Lang.Exception audioSinkError)
		{

		}

		public void OnAudioUnderrun(int bufferSize, long bufferSizeMs, long elapsedSinceLastFeedMs)
		{
			// Adds to the same AudioUnderrunCount that AudioSinkListener.OnUnderrun increments.
			storage.Data.AudioUnderrunCount++;
			mediaAnalyticsLogService.WriteToLog("OnAudioUnderrun",
				$"bufferSize: {bufferSize}, bufferSizeMs: {bufferSizeMs}, elapsedSinceLastFeedMs: {elapsedSinceLastFeedMs}");
		}

		public void OnSkipSilenceEnabledChanged(bool skipSilenceEnabled)
		{
			mediaAnalyticsLogService.WriteToLog("OnSkipSilenceEnabledChanged",
					$"skipSilenceEnabled: {skipSilenceEnabled}");
		}
	}
}
