using System;
using System.Collections.Generic;
using Android.Runtime;
using Android.Net;
using Com.Google.Android.Exoplayer2.Extractor;
using Com.Google.Android.Exoplayer2.Util;

namespace Com.Google.Android.Exoplayer2.Source.Hls
{
    /// <summary>
    /// Creates <see cref="IHlsMediaChunkExtractor"/> instances for HLS chunks.
    /// </summary>
    [Register("com/google/android/exoplayer2/source/hls/HlsExtractorFactory", "", "Com.Google.Android.Exoplayer2.Source.Hls.IHlsExtractorFactoryInvoker")]
    public partial interface IHlsExtractorFactory : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Returns an <see cref="IHlsMediaChunkExtractor"/> for extracting the HLS chunk at the specified <paramref name="uri"/>.
        /// </summary>
        /// <param name="uri">The chunk <see cref="global::Android.Net.Uri"/>.</param>
        /// <param name="format">The chunk <see cref="Format"/>.</param>
        /// <param name="muxedCaptionFormats">A list of <see cref="Format"/>s of the muxed captions the chunk contains, or <c>null</c> if there are none.</param>
        /// <param name="timestampAdjuster">The <see cref="TimestampAdjuster"/> for the chunk.</param>
        /// <param name="responseHeaders">The response headers for the chunk's data.</param>
        /// <param name="extractorInput">The first (i.e. starting) <see cref="IExtractorInput"/> that will be used to attempt extraction of samples.</param>
        /// <returns>An extractor for the chunk.</returns>
        /// <exception cref="Java.IO.IOException">If an error occurs while reading from the input.</exception>
        [Register("createExtractor", "(Landroid/net/Uri;Lcom/google/android/exoplayer2/Format;Ljava/util/List;Lcom/google/android/exoplayer2/util/TimestampAdjuster;Ljava/util/Map;Lcom/google/android/exoplayer2/extractor/ExtractorInput;)Lcom/google/android/exoplayer2/source/hls/HlsMediaChunkExtractor;", "GetCreateExtractor_Landroid_net_Uri_Lcom_google_android_exoplayer2_Format_Ljava_util_List_Lcom_google_android_exoplayer2_util_TimestampAdjuster_Ljava_util_Map_Lcom_google_android_exoplayer2_extractor_ExtractorInput_Handler:Com.Google.Android.Exoplayer2.Source.Hls.IHlsExtractorFactoryInvoker, fenreVio.ExoPlayer")]
        IHlsMediaChunkExtractor CreateExtractor(global::Android.Net.Uri uri, Format format, IList<Format> muxedCaptionFormats, TimestampAdjuster timestampAdjuster, IDictionary<string, IList<string>> responseHeaders, IExtractorInput extractorInput);
    }
}
