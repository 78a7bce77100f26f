using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Google.Android.Exoplayer2.Offline
{
    /// <summary>
    /// A manifest that can be filtered to only include information about specific streams.
    /// </summary>
    [Register("com/google/android/exoplayer2/offline/FilterableManifest", "", "Com.Google.Android.Exoplayer2.Offline.IFilterableManifestInvoker")]
    [JavaTypeParameters(new string[] { "T" })]
    public partial interface IFilterableManifest : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Returns a copy of this manifest filtered to only include streams from the list of stream keys.
        /// </summary>
        /// <param name="streamKeys">A list of <see cref="StreamKey"/> instances.</param>
        /// <returns>The filtered copy of the manifest.</returns>
        [Register("copy", "(Ljava/util/List;)Ljava/lang/Object;", "GetCopy_Ljava_util_List_Handler:Com.Google.Android.Exoplayer2.Offline.IFilterableManifestInvoker, fenreVio.ExoPlayer")]
        global::Java.Lang.Object Copy(IList<StreamKey> streamKeys);
    }
}
