using Android.Runtime;
using Com.Google.Android.Exoplayer2.Upstream;

namespace Com.Google.Android.Exoplayer2.Extractor
{
    /// <summary>
    /// Extracts media data from a container format.
    /// </summary>
    [global::Android.Runtime.Register("com/google/android/exoplayer2/extractor/Extractor", "", "Com.Google.Android.Exoplayer2.Extractor.IExtractorInvoker")]
    public partial interface IExtractor : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Value to be returned from <see cref="Read(IExtractorInput, PositionHolder)"/> if the extractor has consumed all data from the current input.
        /// </summary>
        [Register("RESULT_CONTINUE")]
        const int ResultContinue = 0;

        /// <summary>
        /// Value to be returned from <see cref="Read(IExtractorInput, PositionHolder)"/> if the extractor has encountered the end of the input before completely reading some data.
        /// </summary>
        [Register("RESULT_END_OF_INPUT")]
        const int ResultEndOfInput = -1;

        /// <summary>
        /// Value to be returned from <see cref="Read(IExtractorInput, PositionHolder)"/> if the desired seek position has been reached and <see cref="PositionHolder.Position"/> updated.
        /// </summary>
        [Register("RESULT_SEEK")]
        const int ResultSeek = 1;

        /// <summary>
        /// Initializes this extractor with input, so that it is ready to extract data.
        /// </summary>
        /// <remarks>This must be called before any other method is invoked.</remarks>
        /// <param name="output">An <see cref="IExtractorOutput"/> which receives parsed data.</param>
        [Register("init", "(Lcom/google/android/exoplayer2/extractor/ExtractorOutput;)V", "GetInit_Lcom_google_android_exoplayer2_extractor_ExtractorOutput_Handler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInvoker, fenreVio.ExoPlayer")]
        void Init(IExtractorOutput output);

        /// <summary>
        /// Extracts data read from a provided input.
        /// </summary>
        /// <param name="input">Provides data to be extracted.</param>
        /// <param name="seekPosition">If <see cref="ResultSeek"/> is returned, the position in the stream to seek to.</param>
        /// <returns>One of the result values.</returns>
        /// <seealso cref="ResultContinue"/>
        /// <seealso cref="ResultSeek"/>
        /// <seealso cref="ResultEndOfInput"/>
        [Register("read", "(Lcom/google/android/exoplayer2/extractor/ExtractorInput;Lcom/google/android/exoplayer2/extractor/PositionHolder;)I", "GetRead_Lcom_google_android_exoplayer2_extractor_ExtractorInput_Lcom_google_android_exoplayer2_extractor_PositionHolder_Handler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInvoker, fenreVio.ExoPlayer")]
        int Read(IExtractorInput input, PositionHolder seekPosition);

        /// <summary>
        /// Releases all kept resources.
        /// </summary>
        [Register("release", "()V", "GetReleaseHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInvoker, fenreVio.ExoPlayer")]
        void Release();

        /// <summary>
        /// Notifies the extractor that a seek has occured.
        /// </summary>
        /// <remarks>This must be called as soon as the seek has occurred, before any <see cref="Com.Google.Android.Exoplayer2.Source.ISampleStream"/> instances are read from.</remarks>
        /// <param name="position">The new byte position in the stream.</param>
        /// <param name="timeUs">The new sample time in microseconds.</param>
        [Register("seek", "(JJ)V", "GetSeek_JJHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInvoker, fenreVio.ExoPlayer")]
        void Seek(long position, long timeUs);

        /// <summary>
        /// Returns whether a given input can be extracted.
        /// </summary>
        /// <remarks>Positions in a input are restored on exit from this function.</remarks>
        /// <param name="input">The input to sniff.</param>
        /// <returns><c>true</c> if the data within input is in a format supported by this extractor; otherwise, <c>false</c>. </returns>
        /// <exception cref="Java.IO.IOException">If an error occurred reading from the input.</exception>
        [Register("sniff", "(Lcom/google/android/exoplayer2/extractor/ExtractorInput;)Z", "GetSniff_Lcom_google_android_exoplayer2_extractor_ExtractorInput_Handler:Com.Google.Android.Exoplayer2.Extractor.IExtractorInvoker, fenreVio.ExoPlayer")]
        bool Sniff(IExtractorInput input);
    }
}
