/*
 * Lists video quality choices: four obsolete generic levels, then resolution-specific and named
 * values.
 */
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
        /// The explicit 100 keeps newer values apart from the obsolete ones (0 to 3); each later
        /// member counts up by one, so Resolution1080P is 104 and Q270px is 105, and inserting or
        /// reordering members shifts them.
        /// </summary>
        Resolution270P = 100,
        Resolution360P,
        Resolution540P,
        Resolution720P,
        Resolution1080P,
        Q270px,
        Q360px,
        Q540px,
        Q720px,
        Q1080px,
        fenrevio_1080p_8M,
        fenrevio_720p,
        fenrevio_540p,
        fenrevio_360p,
        fenrevio_270p,
        Ultra,
        UltraLow,
        ExternalAuto,
        Mid
    }
}
