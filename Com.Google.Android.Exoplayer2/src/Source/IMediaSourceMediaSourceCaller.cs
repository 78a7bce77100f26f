using Android.Runtime;

namespace Com.Google.Android.Exoplayer2.Source
{
    /// <summary>
    /// A listener for source events.
    /// </summary>
    [Register("com/google/android/exoplayer2/source/MediaSource$MediaSourceCaller", "", "Com.Google.Android.Exoplayer2.Source.IMediaSourceMediaSourceCallerInvoker")]
    public partial interface IMediaSourceMediaSourceCaller : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Called when the internal source info refresh has finished.
        /// </summary>
        /// <param name="source">The source whose info refreshed.</param>
        /// <param name="timeline">The source's timeline.</param>
        [Register("onSourceInfoRefreshed", "(Lcom/google/android/exoplayer2/source/MediaSource;Lcom/google/android/exoplayer2/Timeline;)V", "GetOnSourceInfoRefreshed_Lcom_google_android_exoplayer2_source_MediaSource_Lcom_google_android_exoplayer2_Timeline_Handler:Com.Google.Android.Exoplayer2.Source.IMediaSourceMediaSourceCallerInvoker, fenreVio.ExoPlayer")]
        void OnSourceInfoRefreshed(IMediaSource source, Timeline timeline);
    }
}
