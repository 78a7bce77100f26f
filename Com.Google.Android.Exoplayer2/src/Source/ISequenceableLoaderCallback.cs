using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Google.Android.Exoplayer2.Source
{
    /// <summary>
    /// A callback to be notified when a sequenceable loader has finished loading.
    /// </summary>
    [Register("com/google/android/exoplayer2/source/SequenceableLoader$Callback", "", "Com.Google.Android.Exoplayer2.Source.ISequenceableLoaderCallbackInvoker")]
    [JavaTypeParameters(new string[] { "T extends com.google.android.exoplayer2.source.SequenceableLoader" })]
    public partial interface ISequenceableLoaderCallback : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Called by a sequenceable loader to indicate that it wants to continue loading.
        /// </summary>
        /// <remarks>
        /// Called by a loader to indicate that it wants to continue loading
        /// </remarks>
        /// <param name="source">The loader that wants to continue loading.</param>
        [Register("onContinueLoadingRequested", "(Lcom/google/android/exoplayer2/source/SequenceableLoader;)V", "GetOnContinueLoadingRequested_Lcom_google_android_exoplayer2_source_SequenceableLoader_Handler:Com.Google.Android.Exoplayer2.Source.ISequenceableLoaderCallbackInvoker, fenreVio.ExoPlayer")]
        void OnContinueLoadingRequested(global::Java.Lang.Object source);
    }
}
