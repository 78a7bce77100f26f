/*
 * Writes each ExoPlayer audio event it receives (attribute, session id, skip-silence and volume
 * changes) to the media analytics log as one entry named after the callback, with the values as
 * text; it keeps no state of its own.
 */
using Com.Google.Android.Exoplayer2.Audio;
using Shire.Core.Util.Extensions;
using Wolf.Core.Hollywood.Services.MediaAnalyticsLog;

namespace Wolf.Android.Hollywood.Listeners
{
	public class AudioListener : Java.Lang.Object, IAudioListener
	{
		private readonly IMediaAnalyticsLogService mediaAnalyticsLogService;

		public AudioListener(IMediaAnalyticsLogService mediaAnalyticsLogService)
		{
			this.mediaAnalyticsLogService = mediaAnalyticsLogService.ThrowIfNull(nameof(mediaAnalyticsLogService));
		}

		public void OnAudioAttributesChanged(AudioAttributes audioAttributes)
		{
			// The null-conditional reads let a null audioAttributes still produce a log entry,
			// with an empty value for each field.
			mediaAnalyticsLogService.WriteToLog("OnAudioAttributesChanged",
				$"flags: {audioAttributes?.Flags}, usage: {audioAttributes?.Usage}, " +
				$"contentType: {audioAttributes?.ContentType}, allowedCapturePolicy: {audioAttributes?.AllowedCapturePolicy}");
		}

		public void OnAudioSessionIdChanged(int audioSessionId)
		{
			mediaAnalyticsLogService.WriteToLog("OnAudioSessionIdChanged",
					$"audioSessionId: {audioSessionId}");
		}

		public void OnSkipSilenceEnabledChanged(bool skipSilenceEnabled)
		{
			mediaAnalyticsLogService.WriteToLog("OnSkipSilenceEnabledChanged",
					$"skipSilenceEnabled: {skipSilenceEnabled}");
		}

		public void OnVolumeChanged(float volume)
		{
			mediaAnalyticsLogService.WriteToLog("OnVolumeChanged",
				$"volume: {volume}");
		}
	}
}
