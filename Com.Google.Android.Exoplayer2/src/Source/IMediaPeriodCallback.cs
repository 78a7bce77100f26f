using Android.Runtime;

namespace Com.Google.Android.Exoplayer2.Source
{
    /// <summary>
    /// A callback to be notified of <see cref="IMediaPeriod"/> events.
    /// </summary>
    [Register("com/google/android/exoplayer2/source/MediaPeriod$Callback", "", "Com.Google.Android.Exoplayer2.Source.IMediaPeriodCallbackInvoker")]
    public partial interface IMediaPeriodCallback : ISequenceableLoaderCallback, global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {

        /// <summary>
        /// Called when preparation completes.
        /// </summary>
        /// <param name="mediaPeriod">The period whose preparation completed.</param>
        [Register("onPrepared", "(Lcom/google/android/exoplayer2/source/MediaPeriod;)V", "GetOnPrepared_Lcom_google_android_exoplayer2_source_MediaPeriod_Handler:Com.Google.Android.Exoplayer2.Source.IMediaPeriodCallbackInvoker, fenreVio.ExoPlayer")]
        void OnPrepared(IMediaPeriod mediaPeriod);
    }
}
