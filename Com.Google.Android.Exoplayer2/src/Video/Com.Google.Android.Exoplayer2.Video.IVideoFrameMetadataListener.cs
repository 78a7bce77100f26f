/*
 * Binds a Java callback, OnVideoFrameAboutToBeRendered, that receives two long values, a nullable
 * Format and a nullable android.media.MediaFormat.
 */
namespace Com.Google.Android.Exoplayer2.Video {
	/// <summary>
	/// The JNI signature (JJLcom/google/android/exoplayer2/Format;Landroid/media/MediaFormat;)V
	/// fixes the order: two longs, then Format, then MediaFormat. A managed implementation must
	/// keep these types so the handler in the named invoker can route Java calls to it.
	/// </summary>
	[global::Android.Runtime.Register ("com/google/android/exoplayer2/video/VideoFrameMetadataListener", "", "Com.Google.Android.Exoplayer2.Video.IVideoFrameMetadataListenerInvoker")]
	public interface IVideoFrameMetadataListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.video']/interface[@name='VideoFrameMetadataListener']/method[@name='onVideoFrameAboutToBeRendered' and count(parameter)=4 and parameter[1][@type='long'] and parameter[2][@type='long'] and parameter[3][@type='com.google.android.exoplayer2.Format'] and parameter[4][@type='android.media.MediaFormat']]"
		[global::Android.Runtime.Register ("onVideoFrameAboutToBeRendered", "(JJLcom/google/android/exoplayer2/Format;Landroid/media/MediaFormat;)V", "GetOnVideoFrameAboutToBeRendered_JJLcom_google_android_exoplayer2_Format_Landroid_media_MediaFormat_Handler:Com.Google.Android.Exoplayer2.Video.IVideoFrameMetadataListenerInvoker, fenreVio.ExoPlayer")]
		void OnVideoFrameAboutToBeRendered (long p0, long p1, global::Com.Google.Android.Exoplayer2.Format? p2, global::Android.Media.MediaFormat? p3);

	}
}
