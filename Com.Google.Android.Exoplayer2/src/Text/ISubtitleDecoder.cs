/*
 * Binds the Java SubtitleDecoder, which extends the generic decoder peer IDecoder and adds one
 * method.
 */
namespace Com.Google.Android.Exoplayer2.Text {
	[global::Android.Runtime.Register("com/google/android/exoplayer2/text/SubtitleDecoder", "", "Com.Google.Android.Exoplayer2.Text.ISubtitleDecoderInvoker")]
	public interface ISubtitleDecoder : global::Com.Google.Android.Exoplayer2.Decoder.IDecoder, global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{
		/// <summary>
		/// "(J)V" means it takes a Java long and returns nothing.
		/// </summary>
		[global::Android.Runtime.Register ("setPositionUs", "(J)V", "GetSetPositionUs_JHandler:Com.Google.Android.Exoplayer2.Text.ISubtitleDecoderInvoker, fenreVio.ExoPlayer")]
		void SetPositionUs (long p0);
	}
}
