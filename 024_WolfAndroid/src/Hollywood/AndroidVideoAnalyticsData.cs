/*
 * Accumulates playback analytics for one video session and flattens them into a string-keyed
 * dictionary. Each completed ExoPlayer load goes to CountLoadData, which adds its download time.
 * For media chunks with a known format it also counts segments per resolution, counts slow
 * segments and adds media duration, while manifest loads only bump their own counter.
 * CountPlayerError counts errors by numeric type, and the other counters are plain properties that
 * callers set. ToAnalyticsData reads the public properties by reflection, then the per-resolution
 * counts, so it holds whatever has been counted when it is called.
 */
using System;
using System.Collections.Generic;
using Com.Google.Android.Exoplayer2.Source;

namespace Wolf.Android.Hollywood
{
    class AndroidVideoAnalyticsData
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

        /// <summary>
        /// Width and height of the latest media segment whose format was known; stays null until
        /// such a load arrives, and is then exported as a Tuple under latestResolution.
        /// </summary>
        public Tuple<int, int> LatestResolution { get; set; }
        /// <summary>
        /// Keys look like "1280x720ResolutionSegmentCount", each holding how many media segments
        /// were loaded at that size; as a field, not a property, it is appended separately in
        /// ToAnalyticsData.
        /// </summary>
        public readonly Dictionary<string, int> ResolutionSegmentCounts = new Dictionary<string, int>();

        public void CountLoadData(MediaSourceEventListenerLoadEventInfo loadEventInfo, MediaSourceEventListenerMediaLoadData mediaLoadData)
        {
            // If either argument is null the call counts nothing at all, not even download time.
            if (loadEventInfo == null || mediaLoadData == null)
                return;

            // Download time is added for every load type (media, manifest or any other), with the
            // cast dropping the fractional part of the long milliseconds.
            TotalDownloadDurationMs += (int)loadEventInfo.LoadDurationMs;

            if (mediaLoadData.DataType == Com.Google.Android.Exoplayer2.C.DataTypeMedia && mediaLoadData.TrackFormat != null) //1
            {
                //https://developer.android.com/guide/topics/media/exoplayer/faqs
                //NOTE: Playback is also considered short if the player spent some time not playing due to low or empty buffer.
                LatestResolution = new Tuple<int, int>(mediaLoadData.TrackFormat.Width, mediaLoadData.TrackFormat.Height);

                //Combine dimensions to have finer grain report
                string resolutionSegmentCountKey = $"{LatestResolution.Item1}x{LatestResolution.Item2}ResolutionSegmentCount";
                // Playback span this segment covers, e.g. start 10000 and end 14000 gives 4000 ms.
                var mediaSegmentDurationMs = (int)(mediaLoadData.MediaEndTimeMs - mediaLoadData.MediaStartTimeMs);
                // The first segment seen at a size creates its entry with 1; later ones increment
                // it.
                if (ResolutionSegmentCounts.ContainsKey(resolutionSegmentCountKey))
                    ResolutionSegmentCounts[resolutionSegmentCountKey]++;
                else
                    ResolutionSegmentCounts.Add(resolutionSegmentCountKey, 1);

                // A segment counts as slow when downloading took at least as long as it plays:
                // 4000 ms of media loaded in 4000 ms or more counts, loaded in 3999 ms does not.
                if (mediaSegmentDurationMs <= (int)loadEventInfo.LoadDurationMs)
                    SlowSegmentCount++;

                // Only media segments with a known format add here, so this total can be smaller
                // than the media actually loaded.
                TotalMediaDurationMs += mediaSegmentDurationMs;
            }
            else if (mediaLoadData.DataType == Com.Google.Android.Exoplayer2.C.DataTypeManifest) //4
                ManifestDownloadCount++;
        }

        /// <summary>
        /// Every call raises the total; a per-type counter rises only for types 0 to 4, so any
        /// other value increases PlayerErrorCount alone.
        /// </summary>
        public void CountPlayerError(int type)
        {
            PlayerErrorCount++;
            switch (type)
            {
                case 4: //TYPE_OUT_OF_MEMORY
                    PlayerErrorOutOfMemoryCount++;
                    break;
                case 3: //TYPE_REMOTE
                    PlayerErrorRemoteCount++;
                    break;
                case 1: //TYPE_RENDERER
                    PlayerErrorRendererCount++;
                    break;
                case 0: //TYPE_SOURCE
                    PlayerErrorSourceCount++;
                    break;
                case 2: //TYPE_UNEXPECTED
                    PlayerErrorUnexpectedCount++;
                    break;
            }
        }

        public Dictionary<string, object> ToAnalyticsData()
        {
            var dict = new Dictionary<string, object>();
            // GetProperties returns public instance properties only, so the public field
            // ResolutionSegmentCounts is never visited by this loop.
            foreach (var prop in GetType().GetProperties())
            {
                if (prop.PropertyType != typeof(Dictionary<string, int>)) // note that we disqulify dictionaries with generic types
                {
                    // Lower-cases the first letter, e.g. TotalMediaDurationMs becomes
                    // totalMediaDurationMs; values are boxed.
                    var varName = prop.Name.Substring(0, 1).ToLowerInvariant() + prop.Name.Substring(1);
                    dict.Add(varName, prop.GetValue(this));
                }
            }
            // Resolution keys are copied unchanged; they begin with a digit or sign, never a
            // letter, so they cannot collide with the property keys and Add does not throw.
            foreach (var kvp in ResolutionSegmentCounts)
            {
                dict.Add(kvp.Key, kvp.Value);
            }
            return dict;
        }
    }
}
