/*
 * Binds a Java listener with two methods: OnCameraMotion, which takes a long and a nullable float
 * array, and OnCameraMotionReset, which takes no arguments.
 */
namespace Com.Google.Android.Exoplayer2.Video.Spherical {
	/// <summary>
	/// The float array crosses the JNI boundary as [F in the signature (J[F)V. The Java type name
	/// and the invoker registered here must stay in step with the Java side, or instances cannot be
	/// wrapped and managed implementations cannot be called back.
	/// </summary>
	[global::Android.Runtime.Register ("com/google/android/exoplayer2/video/spherical/CameraMotionListener", "", "Com.Google.Android.Exoplayer2.Video.Spherical.ICameraMotionListenerInvoker")]
	public interface ICameraMotionListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.video.spherical']/interface[@name='CameraMotionListener']/method[@name='onCameraMotion' and count(parameter)=2 and parameter[1][@type='long'] and parameter[2][@type='float[]']]"
		[global::Android.Runtime.Register ("onCameraMotion", "(J[F)V", "GetOnCameraMotion_JarrayFHandler:Com.Google.Android.Exoplayer2.Video.Spherical.ICameraMotionListenerInvoker, fenreVio.ExoPlayer")]
		void OnCameraMotion (long p0, float[]? p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.video.spherical']/interface[@name='CameraMotionListener']/method[@name='onCameraMotionReset' and count(parameter)=0]"
		[global::Android.Runtime.Register ("onCameraMotionReset", "()V", "GetOnCameraMotionResetHandler:Com.Google.Android.Exoplayer2.Video.Spherical.ICameraMotionListenerInvoker, fenreVio.ExoPlayer")]
		void OnCameraMotionReset ();

	}
}
