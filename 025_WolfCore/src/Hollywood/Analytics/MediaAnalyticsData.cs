using System.Collections.Generic;
using System.Text.Json;

namespace Wolf.Core.Hollywood.Analytics
{
    /// <summary>
    /// Payload attached to a media analytics event: two document URLs and a bag of scalar values.
    /// </summary>
    public class MediaAnalyticsData
    {
        /// <summary>
        /// Shared instance: its Data dictionary is mutable and would be seen by every user of
        /// Empty.
        /// </summary>
        public static readonly MediaAnalyticsData Empty = new MediaAnalyticsData
        {
            WolfLogUrl = string.Empty,
            VideoPlayerLogUrl = string.Empty,
            Data = new Dictionary<string, object>(),
        };

        /// <summary>
        /// Document URL for the equivalent of WolfLog
        /// </summary>
        public string WolfLogUrl { get; set; }

        /// <summary>
        /// Document URL for the equivalent of VideoPlayerLog
        /// </summary>
        public string VideoPlayerLogUrl { get; set; }

        /// <summary>
        /// Scalar values related to the media event.
        /// </summary>
        public Dictionary<string, object> Data { get; set; }
    }
}
