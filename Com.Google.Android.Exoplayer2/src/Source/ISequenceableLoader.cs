using Android.Runtime;

namespace Com.Google.Android.Exoplayer2.Source
{
    /// <summary>
    /// A loader that's able to advance to a given playback position.
    /// </summary>
    [Register("com/google/android/exoplayer2/source/SequenceableLoader", "", "Com.Google.Android.Exoplayer2.Source.ISequenceableLoaderInvoker")]
    public partial interface ISequenceableLoader : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// The position up to which the loader's buffer is filled, in microseconds.
        /// </summary>
        /// <returns>The buffered position in microseconds.</returns>
        long BufferedPositionUs
        {
            // Microseconds: a value of 2,500,000 is 2.5 seconds of buffered media. It is in the
            // same unit as the playback positions passed to ContinueLoading and ReevaluateBuffer.
            [Register("getBufferedPositionUs", "()J", "GetGetBufferedPositionUsHandler:Com.Google.Android.Exoplayer2.Source.ISequenceableLoaderInvoker, fenreVio.ExoPlayer")]
            get;
        }

        /// <summary>
        /// Whether the loader is currently loading data.
        /// </summary>
        /// <returns>True if the loader is currently loading data. False otherwise.</returns>
        bool IsLoading
        {
            // Re-read this after ContinueLoading returns true, since true means IsLoading and/or
            // NextLoadPositionUs may have changed.
            [Register("isLoading", "()Z", "GetIsLoadingHandler:Com.Google.Android.Exoplayer2.Source.ISequenceableLoaderInvoker, fenreVio.ExoPlayer")]
            get;
        }

        /// <summary>
        /// Returns the next load time, or an end-of-source value if loading has finished.
        /// </summary>
        /// <returns>The next load time, or an end-of-source value if loading has finished.</returns>
        long NextLoadPositionUs
        {
            // When loading has finished this returns an end-of-source value rather than a time.
            // Compare against that value before treating the result as a position.
            [Register("getNextLoadPositionUs", "()J", "GetGetNextLoadPositionUsHandler:Com.Google.Android.Exoplayer2.Source.ISequenceableLoaderInvoker, fenreVio.ExoPlayer")]
            get;
        }

        /// <summary>
        /// Attempts to continue loading.
        /// </summary>
        /// <param name="positionUs">The position in microseconds.</param>
        /// <returns>True if progress was made, meaning that <see cref="NextLoadPositionUs"/> will have changed and/or <see cref="IsLoading"/> will
        /// have changed. False otherwise.</returns>
        [Register("continueLoading", "(J)Z", "GetContinueLoading_JHandler:Com.Google.Android.Exoplayer2.Source.ISequenceableLoaderInvoker, fenreVio.ExoPlayer")]
        bool ContinueLoading(long positionUs);

        /// <summary>
        /// Re-evaluates the buffer given the playback position.
        /// </summary>
        /// <param name="positionUs">The position in microseconds.</param>
        [Register("reevaluateBuffer", "(J)V", "GetReevaluateBuffer_JHandler:Com.Google.Android.Exoplayer2.Source.ISequenceableLoaderInvoker, fenreVio.ExoPlayer")]
        void ReevaluateBuffer(long positionUs);
    }
}
