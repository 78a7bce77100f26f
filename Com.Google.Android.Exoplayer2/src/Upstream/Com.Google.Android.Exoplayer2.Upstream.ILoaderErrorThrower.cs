/*
 * Binds a Java interface with two maybeThrowError overloads, one without arguments and one taking
 * an int. Both return void and differ only by JNI signature, ()V versus (I)V. That signature is
 * how the runtime routes each overload to its own handler in the invoker type.
 */
namespace Com.Google.Android.Exoplayer2.Upstream {
	/// <summary>
	/// Java instances that surface in managed code are wrapped by the invoker named here.
	/// </summary>
	[global::Android.Runtime.Register ("com/google/android/exoplayer2/upstream/LoaderErrorThrower", "", "Com.Google.Android.Exoplayer2.Upstream.ILoaderErrorThrowerInvoker")]
	public interface ILoaderErrorThrower : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.upstream']/interface[@name='LoaderErrorThrower']/method[@name='maybeThrowError' and count(parameter)=0]"
		[global::Android.Runtime.Register ("maybeThrowError", "()V", "GetMaybeThrowErrorHandler:Com.Google.Android.Exoplayer2.Upstream.ILoaderErrorThrowerInvoker, fenreVio.ExoPlayer")]
		void MaybeThrowError ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.upstream']/interface[@name='LoaderErrorThrower']/method[@name='maybeThrowError' and count(parameter)=1 and parameter[1][@type='int']]"
		[global::Android.Runtime.Register ("maybeThrowError", "(I)V", "GetMaybeThrowError_IHandler:Com.Google.Android.Exoplayer2.Upstream.ILoaderErrorThrowerInvoker, fenreVio.ExoPlayer")]
		void MaybeThrowError (int p0);

	}
}
