/*
 * Folds each bandwidth sample into running bitrate statistics (average, min, max and sample count)
 * held in the shared storage. It then calls two owner-supplied callbacks: one reports that
 * analytics data changed, and the other carries the sample's bytes and bitrate.
 */
using Com.Google.Android.Exoplayer2.Upstream;
using System;
using Shire.Core.Util.Extensions;
using Wolf.Core.Hollywood.Services.MediaAnalyticsLog;

namespace Wolf.Android.Hollywood.Listeners
{
	public class BandwidthMeterEventListener : Java.Lang.Object, IBandwidthMeterEventListener
	{
		private readonly AndroidMediaAnalyticsStorage storage;
		private readonly IMediaAnalyticsLogService mediaAnalyticsLogService;
		private readonly Action<AndroidNetworkActivityData> raiseNetworkActivityHandledDelegate;
		private readonly Action raiseAnalyticsDataUpdatedDelegate;

		public BandwidthMeterEventListener(AndroidMediaAnalyticsStorage storage,
			IMediaAnalyticsLogService mediaAnalyticsLogService,
			Action<AndroidNetworkActivityData> raiseNetworkActivityHandledDelegate,
			Action raiseAnalyticsDataUpdatedDelegate)
		{
			this.storage = storage.ThrowIfNull(nameof(storage));
			this.mediaAnalyticsLogService = mediaAnalyticsLogService.ThrowIfNull(nameof(mediaAnalyticsLogService));
			this.raiseNetworkActivityHandledDelegate = raiseNetworkActivityHandledDelegate.ThrowIfNull(nameof(raiseNetworkActivityHandledDelegate));
			this.raiseAnalyticsDataUpdatedDelegate = raiseAnalyticsDataUpdatedDelegate.ThrowIfNull(nameof(raiseAnalyticsDataUpdatedDelegate));
		}

		public void OnBandwidthSample(int elapsedMs, long bytes, long bitrate)
		{
			// A sample with a bitrate of exactly 1000000 is dropped before it reaches any
			// statistic, log entry or callback.
			if (bitrate == 1000000)
			{
				return;
			}

			//Keeps track of the average bitrate by summing the previous average (multiplied by number of samples) and dividing it by n+1 (n = number of samples)
			storage.Data.AverageBitrateEstimate = (storage.Data.AverageBitrateEstimate * storage.Data.BandwidthSamples + bitrate) / (storage.Data.BandwidthSamples + 1d);
			storage.Data.BandwidthSamples++;

			// This can be transferred into lib to better encapsulate data
			if (bitrate < storage.Data.MinBitrateEstimate)
			{
				storage.Data.MinBitrateEstimate = bitrate;
			}
			if (bitrate > storage.Data.MaxBitrateEstimate)
			{
				storage.Data.MaxBitrateEstimate = bitrate;
			}

			// The data-updated callback fires before logging and before the network-activity
			// callback, so its receivers see the updated statistics first.
			raiseAnalyticsDataUpdatedDelegate();

			mediaAnalyticsLogService.WriteToLog("OnBandwidthSample",
				$"elapsedMs: {elapsedMs}, bytes: {bytes}, bitrate: {bitrate}");

			var networkActivityData = new AndroidNetworkActivityData(bytes, bitrate);
			raiseNetworkActivityHandledDelegate(networkActivityData);
		}
	}
}
