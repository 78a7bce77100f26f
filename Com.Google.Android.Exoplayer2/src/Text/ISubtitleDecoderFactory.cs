/*
 * Binds the Java SubtitleDecoderFactory: SupportsFormat tests a Format, and CreateDecoder builds
 * an ISubtitleDecoder peer for one.
 */
namespace Com.Google.Android.Exoplayer2.Text {
	[global::Android.Runtime.Register("com/google/android/exoplayer2/text/SubtitleDecoderFactory", "", "Com.Google.Android.Exoplayer2.Text.ISubtitleDecoderFactoryInvoker")]
	public interface ISubtitleDecoderFactory : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{

		/// <summary>
		/// The returned Java object is wrapped as ISubtitleDecoder, so calls on it go through that
		/// interface's invoker.
		/// </summary>
		[global::Android.Runtime.Register ("createDecoder", "(Lcom/google/android/exoplayer2/Format;)Lcom/google/android/exoplayer2/text/SubtitleDecoder;", "GetCreateDecoder_Lcom_google_android_exoplayer2_Format_Handler:Com.Google.Android.Exoplayer2.Text.ISubtitleDecoderFactoryInvoker, fenreVio.ExoPlayer")]
		global::Com.Google.Android.Exoplayer2.Text.ISubtitleDecoder CreateDecoder (global::Com.Google.Android.Exoplayer2.Format p0);

		/// <summary>
		/// Returns a Java boolean for the given Format, which is passed as its managed peer.
		/// </summary>
		[global::Android.Runtime.Register ("supportsFormat", "(Lcom/google/android/exoplayer2/Format;)Z", "GetSupportsFormat_Lcom_google_android_exoplayer2_Format_Handler:Com.Google.Android.Exoplayer2.Text.ISubtitleDecoderFactoryInvoker, fenreVio.ExoPlayer")]
		bool SupportsFormat (global::Com.Google.Android.Exoplayer2.Format p0);
	}
}
