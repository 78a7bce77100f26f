/*
 * Accumulates playback analytics counters for an ExoPlayer session and flattens them into a
 * string-keyed dictionary for reporting. Callers pass each completed load to CountLoadData and
 * each playback error type to CountPlayerError. The remaining counters are public setters that
 * other code writes directly. ToAnalyticsData reads every property by reflection at report time,
 * so any public property added to the class is exported automatically under a camel-cased key.
 */
using System;
using System.Collections.Generic;
using Com.Google.Android.Exoplayer2.Source;

namespace Wolf.Android.Hollywood
{
	public class AndroidMediaAnalyticsData
	{
		public double BandwidthSamples { get; set; }
		public double AverageBitrateEstimate { get; set; }
		public double MinBitrateEstimate { get; set; }
		public double MaxBitrateEstimate { get; set; }

		public int LoadErrorCount { get; set; }
		public int LoadCancelCount { get; set; }

		public int UpstreamDiscardCount { get; set; }

		public int PlaybackStallCount { get; set; }
		public double TotalStallBufferingTimeMs { get; set; }

		public int PosDiscontinuityCount { get; set; }
		public int SeekCount { get; set; }
		public int TimelineChangeCount { get; set; }

		public double InitialLoadTimeMs { get; set; }

		public int DroppedFrameCount { get; set; }

		public int AudioPlaybackStallCount { get; set; }
		public double TotalAudioStallBufferingTimeMs { get; set; }
		public int AudioPositionDiscontinuityCount { get; set; }
		public int SocketTimeoutCount { get; set; }
		public int AudioUnderrunCount { get; set; }

		// All errors will be grouped together into an event, but will be counted in different ways for analytics
		public int PlayerErrorCount { get; set; }
		public int PlayerErrorOutOfMemoryCount { get; set; }
		public int PlayerErrorRemoteCount { get; set; }
		public int PlayerErrorRendererCount { get; set; }
		public int PlayerErrorSourceCount { get; set; }
		public int PlayerErrorUnexpectedCount { get; set; }

		public int TotalMediaDurationMs { get; set; }
		public int TotalDownloadDurationMs { get; set; }
		public int ManifestDownloadCount { get; set; }
		public int SlowSegmentCount { get; set; }
		public Tuple<int, int> LatestResolution { get; set; }

		/// <summary>
		/// Keys are built as width x height plus a fixed suffix, for example
		/// 1920x1080ResolutionSegmentCount, and ToAnalyticsData exports them as top-level keys
		/// rather than as a nested dictionary.
		/// </summary>
		public Dictionary<string, int> ResolutionSegmentCounts { get; } = new Dictionary<string, int>();

		/// <summary>
		/// Every load adds its load time to TotalDownloadDurationMs. Only media loads with a known
		/// track format update the resolution, segment and media-duration totals. Manifest loads
		/// only bump ManifestDownloadCount, and other data types add download time alone.
		/// </summary>
		public void CountLoadData(LoadEventInfo loadEventInfo, MediaLoadData mediaLoadData)
		{
			if (loadEventInfo == null || mediaLoadData == null)
			{
				return;
			}

		    TotalDownloadDurationMs += (int)loadEventInfo.LoadDurationMs;

            if (mediaLoadData.DataType == Com.Google.Android.Exoplayer2.DataType.Media && mediaLoadData.TrackFormat != null)
			{
			    LatestResolution = new Tuple<int, int>(mediaLoadData.TrackFormat.Width, mediaLoadData.TrackFormat.Height);
			    var resoltionKey = $"{LatestResolution.Item1}x{LatestResolution.Item2}ResolutionSegmentCount";

                var segmentDurationMs = (int)(mediaLoadData.MediaEndTimeMs - mediaLoadData.MediaStartTimeMs);

			    if (ResolutionSegmentCounts.ContainsKey(resoltionKey))
			    {
			       ResolutionSegmentCounts[resoltionKey]++;
			    }
			    else
			    {
			        ResolutionSegmentCounts.Add(resoltionKey, 1);
			    }

			    // A segment is slow when downloading it took at least as long as the media it
			    // holds plays: a 4000 ms segment loaded in 4500 ms counts, and one loaded in 3000
			    // ms does not.
			    if (segmentDurationMs <= (int)loadEventInfo.LoadDurationMs)
			    {
			        SlowSegmentCount++;
			    }

				TotalMediaDurationMs += segmentDurationMs;
            }
			else if (mediaLoadData.DataType == Com.Google.Android.Exoplayer2.DataType.Manifest)
			{
				ManifestDownloadCount++;
			}
		}

		/// <summary>
		/// Every call raises PlayerErrorCount, but only the Remote, Renderer, Source and Unexpected
		/// types also raise a per-type counter, so the per-type counts can sum to less than the
		/// total.
		/// </summary>
		public void CountPlayerError(Com.Google.Android.Exoplayer2.ExoPlaybackExceptionType type)
		{
			PlayerErrorCount++;

			switch (type)
			{
				case Com.Google.Android.Exoplayer2.ExoPlaybackExceptionType.Remote:
					PlayerErrorRemoteCount++;
					break;
				case Com.Google.Android.Exoplayer2.ExoPlaybackExceptionType.Renderer:
					PlayerErrorRendererCount++;
					break;
				case Com.Google.Android.Exoplayer2.ExoPlaybackExceptionType.Source:
					PlayerErrorSourceCount++;
					break;				
				case Com.Google.Android.Exoplayer2.ExoPlaybackExceptionType.Unexpected:
					PlayerErrorUnexpectedCount++;
					break;
				default:
					break;
			}

		}

		public Dictionary<string, object> ToAnalyticsData()
		{
			var returnValue = new Dictionary<string, object>();

            // First Get all per-event analytics which are just easy copies of the properties with just case changes:
		    foreach (var property in this.GetType().GetProperties())
		    {
		        // Skips ResolutionSegmentCounts, whose entries are added one by one below;
		        // LatestResolution goes out as its Tuple object and stays null until a media load
		        // is counted.
		        if (property.PropertyType != typeof(Dictionary<string, int>))
		        {
		            // Lowercases only the first letter, so SeekCount becomes seekCount and
		            // PlayerErrorCount becomes playerErrorCount.
		            var adjustedKey = property.Name.Substring(0, 1).ToLower() + property.Name.Substring(1);
		            returnValue.Add(adjustedKey, property.GetValue(this));
		        }
		    }


		    // Now get all per-event analytics which are Differ than a simple copy:
		    foreach (var pair in ResolutionSegmentCounts)
		    {
		        returnValue.Add(pair.Key, pair.Value);
		    } 

            return returnValue;
        }
	}
}
