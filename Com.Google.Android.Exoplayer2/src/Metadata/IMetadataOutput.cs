using Android.Runtime;

namespace Com.Google.Android.Exoplayer2.Metadata
{
    /// <summary>
    /// A listener for metadata output.
    /// </summary>
    [Register("com/google/android/exoplayer2/metadata/MetadataOutput", "", "Com.Google.Android.Exoplayer2.Metadata.IMetadataOutputInvoker")]
    public partial interface IMetadataOutput : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Called when there is metadata associated.
        /// </summary>
        /// <remarks>
        /// Called when there is metadata associated with current playback time.
        /// </remarks>
        /// <param name="metadata">The metadata.</param>
        [Register("onMetadata", "(Lcom/google/android/exoplayer2/metadata/Metadata;)V", "GetOnMetadata_Lcom_google_android_exoplayer2_metadata_Metadata_Handler:Com.Google.Android.Exoplayer2.Metadata.IMetadataOutputInvoker, fenreVio.ExoPlayer")]
        void OnMetadata(Metadata metadata);
    }
}
