using System;

namespace fenreVio.Video
{
    public enum VideoQuality
    {
        [Obsolete("Deprecated, please use specified resolution.")]
        Low,
        [Obsolete("Deprecated, please use specified resolution.")]
        Medium,
        [Obsolete("Deprecated, please use specified resolution.")]
        High,
        [Obsolete("Deprecated, please use specified resolution.")]
        Auto,
        /// <summary>
        /// Starting at 100 keeps resolution values apart from the obsolete 0 to 3, so the mapper
        /// can tell them apart. The next ones continue at 101 to 104.
        /// </summary>
        Resolution270P = 100,
        Resolution360P,
        Resolution540P,
        Resolution720P,
        Resolution1080P,
    }
}
