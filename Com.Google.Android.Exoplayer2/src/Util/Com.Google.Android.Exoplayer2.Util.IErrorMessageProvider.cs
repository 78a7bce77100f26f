/*
 * Binds a generic Java interface whose only method, GetErrorMessage, maps a throwable to an
 * android.util.Pair, which may be null.
 */
namespace Com.Google.Android.Exoplayer2.Util {
	/// <summary>
	/// The type parameter T is bounded by java.lang.Throwable and the JNI signature takes a
	/// Throwable. The managed parameter is typed Java.Lang.Object, so callers pass a
	/// Throwable-derived object.
	/// </summary>
	[global::Android.Runtime.Register ("com/google/android/exoplayer2/util/ErrorMessageProvider", "", "Com.Google.Android.Exoplayer2.Util.IErrorMessageProviderInvoker")]
	[global::Java.Interop.JavaTypeParameters (new string [] {"T extends java.lang.Throwable"})]
	public interface IErrorMessageProvider : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.util']/interface[@name='ErrorMessageProvider']/method[@name='getErrorMessage' and count(parameter)=1 and parameter[1][@type='java.lang.Throwable']]"
		[global::Android.Runtime.Register ("getErrorMessage", "(Ljava/lang/Throwable;)Landroid/util/Pair;", "GetGetErrorMessage_Ljava_lang_Throwable_Handler:Com.Google.Android.Exoplayer2.Util.IErrorMessageProviderInvoker, fenreVio.ExoPlayer")]
		global::Android.Util.Pair? GetErrorMessage (global::Java.Lang.Object? p0);

	}
}
