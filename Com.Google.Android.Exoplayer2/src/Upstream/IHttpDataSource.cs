/*
 * Binds the Java HttpDataSource, which extends both IDataSource and IDataReader. It adds setters
 * and clearers for request properties, a response code, and its own registrations of open and
 * close.
 */
namespace Com.Google.Android.Exoplayer2.Upstream {
	[global::Android.Runtime.Register("com/google/android/exoplayer2/upstream/HttpDataSource", "", "Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceInvoker")]
	public interface IHttpDataSource : global::Com.Google.Android.Exoplayer2.Upstream.IDataSource, global::Com.Google.Android.Exoplayer2.Upstream.IDataReader, global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{
		/// <summary>
		/// A "()I" getter exposed as a read-only int property.
		/// </summary>
		int ResponseCode {
			[global::Android.Runtime.Register ("getResponseCode", "()I", "GetGetResponseCodeHandler:Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceInvoker, fenreVio.ExoPlayer")] get;
		}

		[global::Android.Runtime.Register ("clearAllRequestProperties", "()V", "GetClearAllRequestPropertiesHandler:Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceInvoker, fenreVio.ExoPlayer")]
		void ClearAllRequestProperties ();

		/// <summary>
		/// Takes a Java String, which crosses JNI as a C# string.
		/// </summary>
		[global::Android.Runtime.Register ("clearRequestProperty", "(Ljava/lang/String;)V", "GetClearRequestProperty_Ljava_lang_String_Handler:Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceInvoker, fenreVio.ExoPlayer")]
		void ClearRequestProperty (string p0);

		[global::Android.Runtime.Register ("close", "()V", "GetCloseHandler:Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceInvoker, fenreVio.ExoPlayer")]
		void Close ();

		/// <summary>
		/// "(L...DataSpec;)J" means it takes a DataSpec and returns a Java long.
		/// </summary>
		[global::Android.Runtime.Register ("open", "(Lcom/google/android/exoplayer2/upstream/DataSpec;)J", "GetOpen_Lcom_google_android_exoplayer2_upstream_DataSpec_Handler:Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceInvoker, fenreVio.ExoPlayer")]
		long Open (global::Com.Google.Android.Exoplayer2.Upstream.DataSpec p0);

		/// <summary>
		/// Takes two Strings in the order given and returns nothing.
		/// </summary>
		[global::Android.Runtime.Register ("setRequestProperty", "(Ljava/lang/String;Ljava/lang/String;)V", "GetSetRequestProperty_Ljava_lang_String_Ljava_lang_String_Handler:Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceInvoker, fenreVio.ExoPlayer")]
		void SetRequestProperty (string p0, string p1);
	}
}
