/*
 * Binds a Java media clock as two managed properties: PlaybackParameters, which can be read and
 * written, and PositionUs, a read-only long.
 */
namespace Com.Google.Android.Exoplayer2.Util {
	[global::Android.Runtime.Register ("com/google/android/exoplayer2/util/MediaClock", "", "Com.Google.Android.Exoplayer2.Util.IMediaClockInvoker")]
	public interface IMediaClock : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='MediaClock']/method[@name='getPlaybackParameters' and count(parameter)=0]"
		global::Com.Google.Android.Exoplayer2.PlaybackParameters? PlaybackParameters {
			// The getter and setter are registered separately because they are two Java methods,
			// getPlaybackParameters and setPlaybackParameters. The runtime dispatches each through
			// its own invoker handler.
			[global::Android.Runtime.Register ("getPlaybackParameters", "()Lcom/google/android/exoplayer2/PlaybackParameters;", "GetGetPlaybackParametersHandler:Com.Google.Android.Exoplayer2.Util.IMediaClockInvoker, fenreVio.ExoPlayer")]
			get;
			// The setter's signature returns void (V), which matches a C# property setter.
			[global::Android.Runtime.Register ("setPlaybackParameters", "(Lcom/google/android/exoplayer2/PlaybackParameters;)V", "GetSetPlaybackParameters_Lcom_google_android_exoplayer2_PlaybackParameters_Handler:Com.Google.Android.Exoplayer2.Util.IMediaClockInvoker, fenreVio.ExoPlayer")]
			set;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='MediaClock']/method[@name='getPositionUs' and count(parameter)=0]"
		long PositionUs {
			// J in the signature is the JNI code for a 64-bit long, matching the C# long.
			[global::Android.Runtime.Register ("getPositionUs", "()J", "GetGetPositionUsHandler:Com.Google.Android.Exoplayer2.Util.IMediaClockInvoker, fenreVio.ExoPlayer")]
			get;
		}

	}
}
