/*
 * Picks a video quality level from a measured bandwidth in megabits per second.
 * GetVideoQualityFromMbps reads a list of threshold mappings from a feature flag, and MapMbps
 * picks the highest threshold that the bandwidth reaches. If reading or mapping throws, the
 * built-in fallback list is used instead. Each mapping names its quality as a string, and
 * GetVideoQualityFromString turns that string into a VideoQuality value.
 */
using fenreVio.Video;
using Shire.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wolf.Core.Hollywood
{
    public static class BandwidthVideoQualityMapping
    {
        /// <summary>
        /// Any string not listed here, including null, falls to the default case and gets the same
        /// 1080p level as "1080p".
        /// </summary>
        public static VideoQuality GetVideoQualityFromString(string s)
        {
            switch (s)
            {
                case "1080p": return VideoQuality.fenrevio_1080p_8M;
                case "720p": return VideoQuality.fenrevio_720p;
                case "540p": return VideoQuality.fenrevio_540p;
                case "360p": return VideoQuality.fenrevio_360p;
                case "270p": return VideoQuality.fenrevio_270p;
                default: return VideoQuality.fenrevio_1080p_8M;
            }


        }

        /// <summary>
        /// Any exception from reading the flag or from mapping with it is logged, and the fallback
        /// list is mapped instead. This covers a null list, which OrderByDescending rejects, and an
        /// empty list, which Last rejects.
        /// </summary>
        public static VideoQuality GetVideoQualityFromMbps(double mbps, IFeatureFlagManager featureFlagManager)
        {
            try
            {
                List<QualityMapping> map = featureFlagManager.GetObject<List<QualityMapping>>(FeatureFlags.VideoMbpsToQualityMapping);
                return MapMbps(mbps, map);
            }
            catch (Exception ex)
            {
                fenreVio.Logger.Log.Error("Wifi", $"{nameof(BandwidthVideoQualityMapping)} was unable to parse the feature flag", ex);
                return MapMbps(mbps, fallbackMapping);
            }


        }
        /// <summary>
        /// Thresholds are checked from highest to lowest. With the fallback list, 3.0 Mbps passes
        /// 12 and 6, reaches 2.5 and gives 540p. A bandwidth of 1.0 Mbps meets no threshold, so it
        /// gets the lowest entry, 270p.
        /// </summary>
        private static VideoQuality MapMbps(double mbps, List<QualityMapping> map)
        {
            var sortedMap = map.OrderByDescending((x) => x.Mbps).ToList();
            foreach (QualityMapping mapping in sortedMap)
            {
                if (mbps >= mapping.Mbps)
                    return mapping.VideoQuality;
            }
            return sortedMap.Last().VideoQuality;
        }

        public class QualityMapping
        {
            public VideoQuality VideoQuality => GetVideoQualityFromString(Quality);
            public string Quality { get; set; }
            public double Mbps { get; set; }
        }

        private static readonly List<QualityMapping> fallbackMapping = new List<QualityMapping>
        {
            new QualityMapping { Quality = "270p", Mbps = 1.5 },
            new QualityMapping { Quality = "360p",  Mbps = 2 },
            new QualityMapping { Quality = "540p", Mbps = 2.5 },
            new QualityMapping { Quality = "720p", Mbps = 6 },
            new QualityMapping { Quality = "1080p", Mbps = 12 }
        };
    }
}
