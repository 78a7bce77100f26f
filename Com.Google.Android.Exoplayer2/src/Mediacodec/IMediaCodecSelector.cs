using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2.Mediacodec
{
    /// <summary>
    /// A selector of <see cref="MediaCodecInfo"/> instances.
    /// </summary>
    [Register("com/google/android/exoplayer2/mediacodec/MediaCodecSelector", "", "Com.Google.Android.Exoplayer2.Mediacodec.IMediaCodecSelectorInvoker")]
    public partial interface IMediaCodecSelector : global::Android.Runtime.IJavaObject, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// Returns the decoders that can decode media of the specified MIME type.
        /// </summary>
        /// <param name="mimeType">The MIME type for which a media codec info should be returned.</param>
        /// <param name="requiresSecureDecoder">Whether a secure decoder is required.</param>
        /// <param name="requiresTunnelingDecoder">Whether a tunneling decoder is required.</param>
        /// <returns>A list of decoders.</returns>
        [Register("getDecoderInfos", "(Ljava/lang/String;ZZ)Ljava/util/List;", "GetGetDecoderInfos_Ljava_lang_String_ZZHandler:Com.Google.Android.Exoplayer2.Mediacodec.IMediaCodecSelectorInvoker, fenreVio.ExoPlayer")]
        IList<MediaCodecInfo> GetDecoderInfos(string mimeType, bool requiresSecureDecoder, bool requiresTunnelingDecoder);
    }
}
