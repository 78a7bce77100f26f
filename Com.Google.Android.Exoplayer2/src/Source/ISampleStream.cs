using Android.Runtime;
using Com.Google.Android.Exoplayer2.Decoder;

namespace Com.Google.Android.Exoplayer2.Source
{
    /// <summary>
    /// A stream of samples and other data.
    /// </summary>
    [Register("com/google/android/exoplayer2/source/SampleStream", "", "Com.Google.Android.Exoplayer2.Source.ISampleStreamInvoker")]
    public partial interface ISampleStream : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Whether data is available to be read, as might be indicated by the return value of <see cref="ReadData(FormatHolder, DecoderInputBuffer, bool)"/>.
        /// </summary>
        /// <returns><c>true</c> if data is available to be read; otherwise, <c>false</c>.</returns>
        bool IsReady
        {
            // IsReady is a hint that ReadData can make progress; ReadData's return value is what
            // actually reports what was read. When this is false, the stream may simply be waiting
            // for data, or it may be blocked by an error. MaybeThrowError surfaces that error and
            // does nothing otherwise, so call it rather than polling IsReady indefinitely. "()Z"
            // maps the Java boolean to bool. The JNI name and signature must match the Java
            // getter, or the lookup fails at runtime.
            [Register("isReady", "()Z", "GetIsReadyHandler:Com.Google.Android.Exoplayer2.Source.ISampleStreamInvoker, fenreVio.ExoPlayer")]
            get;
        }

        /// <summary>
        /// Throws an error that's preventing data from being read. Does nothing if no such error exists.
        /// </summary>
        /// <exception cref="Java.IO.IOException">The underlying error.</exception>
        [Register("maybeThrowError", "()V", "GetMaybeThrowErrorHandler:Com.Google.Android.Exoplayer2.Source.ISampleStreamInvoker, fenreVio.ExoPlayer")]
        void MaybeThrowError();

        /// <summary>
        /// Attempts to read from the stream.
        /// </summary>
        /// <param name="formatHolder">A <see cref="FormatHolder"/> to populate in the case of reading a format.</param>
        /// <param name="buffer">A <see cref="DecoderInputBuffer"/> to populate in the case of reading a sample. If the caller requires the sample data then it must ensure
        ///     that <see cref="Com.Google.Android.Exoplayer2.Decoder.DecoderInputBuffer.Data"/> references a valid buffer.</param>
        /// <param name="formatRequired">Whether a <see cref="Format"/> is required.</param>
        /// <returns>The result of the read.</returns>
        [Register("readData", "(Lcom/google/android/exoplayer2/FormatHolder;Lcom/google/android/exoplayer2/decoder/DecoderInputBuffer;Z)I", "GetReadData_Lcom_google_android_exoplayer2_FormatHolder_Lcom_google_android_exoplayer2_decoder_DecoderInputBuffer_ZHandler:Com.Google.Android.Exoplayer2.Source.ISampleStreamInvoker, fenreVio.ExoPlayer")]
        int ReadData(FormatHolder formatHolder, Com.Google.Android.Exoplayer2.Decoder.DecoderInputBuffer buffer, bool formatRequired);

        /// <summary>
        /// Attempts to skip to the keyframe before the specified position, or to the end of the stream if <paramref name="positionUs"/> is beyond it.
        /// </summary>
        /// <param name="positionUs">The position in microseconds.</param>
        /// <returns>The number of samples that were skipped.</returns>
        [Register("skipData", "(J)I", "GetSkipData_JHandler:Com.Google.Android.Exoplayer2.Source.ISampleStreamInvoker, fenreVio.ExoPlayer")]
        int SkipData(long positionUs);
    }
}
