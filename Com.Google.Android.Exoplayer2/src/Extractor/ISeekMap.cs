using Android.Runtime;

namespace Com.Google.Android.Exoplayer2.Extractor
{
    /// <summary>
    /// Maps seek positions (in microseconds) to corresponding positions (byte offsets) in the stream from which data can be provided
    /// to an <see cref="IExtractor"/>.
    /// </summary>
    [Register("com/google/android/exoplayer2/extractor/SeekMap", "", "Com.Google.Android.Exoplayer2.Extractor.ISeekMapInvoker")]
    public partial interface ISeekMap : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Gets the duration of the stream in microseconds, or an unset value if the duration is unknown.
        /// </summary>
        /// <returns>The duration in microseconds, or an unset value if the duration is unknown.</returns>
        long DurationUs
        {
            // Microseconds: a value of 90,000,000 is 90 seconds. When the duration is unknown this
            // returns an unset value instead, so test for it before showing it or dividing by it.
            [Register("getDurationUs", "()J", "GetGetDurationUsHandler:Com.Google.Android.Exoplayer2.Extractor.ISeekMapInvoker, fenreVio.ExoPlayer")]
            get;
        }

        /// <summary>
        /// Returns whether seeking is supported.
        /// </summary>
        /// <returns>Whether seeking is supported.</returns>
        bool IsSeekable
        {
            // "()Z" returns a Java boolean. The JNI name "isSeekable" must match the Java getter
            // exactly, since the managed property name plays no part in the lookup.
            [Register("isSeekable", "()Z", "GetIsSeekableHandler:Com.Google.Android.Exoplayer2.Extractor.ISeekMapInvoker, fenreVio.ExoPlayer")]
            get;
        }

        /// <summary>
        /// Returns the <see cref="SeekMapSeekPoints"/> for a given time in microseconds.
        /// </summary>
        /// <param name="timeUs">A time in microseconds.</param>
        /// <returns>The corresponding <see cref="SeekMapSeekPoints"/>.</returns>
        [Register("getSeekPoints", "(J)Lcom/google/android/exoplayer2/extractor/SeekMap$SeekPoints;", "GetGetSeekPoints_JHandler:Com.Google.Android.Exoplayer2.Extractor.ISeekMapInvoker, fenreVio.ExoPlayer")]
        SeekMapSeekPoints GetSeekPoints(long timeUs);
    }
}
