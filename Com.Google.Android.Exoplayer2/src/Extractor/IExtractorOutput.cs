using Android.Runtime;

namespace Com.Google.Android.Exoplayer2.Extractor
{
    /// <summary>
    /// An output for <see cref="IExtractor"/> instances.
    /// </summary>
    [Register("com/google/android/exoplayer2/extractor/ExtractorOutput", "", "Com.Google.Android.Exoplayer2.Extractor.IExtractorOutputInvoker")]
    public partial interface IExtractorOutput : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Called when all track have been identified.
        /// </summary>
        [Register("endTracks", "()V", "GetEndTracksHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorOutputInvoker, fenreVio.ExoPlayer")]
        void EndTracks();

        /// <summary>
        /// Called when the extractor finds the seek map.
        /// </summary>
        /// <param name="seekMap">The <see cref="ISeekMap"/> that's present in the media format.</param>
        [Register("seekMap", "(Lcom/google/android/exoplayer2/extractor/SeekMap;)V", "GetSeekMap_Lcom_google_android_exoplayer2_extractor_SeekMap_Handler:Com.Google.Android.Exoplayer2.Extractor.IExtractorOutputInvoker, fenreVio.ExoPlayer")]
        void SeekMap(ISeekMap seekMap);

        /// <summary>
        /// Called to indicate that the extractor has identified a track, which is given an identifier.
        /// </summary>
        /// <param name="id">An identifier for the track.</param>
        /// <param name="type">The type of the track.</param>
        /// <returns>The <see cref="ITrackOutput"/> for outputting sample data for the track.</returns>
        [Register("track", "(II)Lcom/google/android/exoplayer2/extractor/TrackOutput;", "GetTrack_IIHandler:Com.Google.Android.Exoplayer2.Extractor.IExtractorOutputInvoker, fenreVio.ExoPlayer")]
        ITrackOutput Track(int id, [GeneratedEnum] TrackType type);
    }
}
