/*
 * Carries two log URLs and a string-keyed data map for video analytics reporting.
 */
using fenreVio.Video;
using System.Collections.Generic;
using Wolf.Core.Resources;
namespace Wolf.Core.Hollywood.Analytics
{
    public class VideoAnalyticsData
    {
        public string WolfLogUrl { get; set; }
        public string VideoPlayerLogUrl { get; set; }
        public Dictionary<string, object> Data { get; set; }
        public VideoAnalyticsData() { }

        /// <summary>
        /// Shared single instance whose URLs are empty strings and whose map is empty rather than
        /// null.
        /// </summary>
        public static readonly VideoAnalyticsData Empty = new VideoAnalyticsData() { WolfLogUrl = string.Empty, VideoPlayerLogUrl = string.Empty, Data = new Dictionary<string, object>()};
    }
}
