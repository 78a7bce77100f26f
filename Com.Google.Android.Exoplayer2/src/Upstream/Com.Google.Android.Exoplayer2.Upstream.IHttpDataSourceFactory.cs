/*
 * Declares the managed face of a Java HTTP data-source factory. It extends IDataSourceFactory with
 * a read-only DefaultRequestProperties and a SetDefaultRequestProperties call that takes a
 * string-to-string dictionary. Calls on a Java-backed instance go through the invoker type named
 * in the registration. A managed implementation is called from Java through the handler named on
 * each member.
 */
namespace Com.Google.Android.Exoplayer2.Upstream {
	/// <summary>
	/// The Java name uses $Factory because the Java type is nested in HttpDataSource. The third
	/// argument names the invoker that wraps Java instances.
	/// </summary>
	[global::Android.Runtime.Register ("com/google/android/exoplayer2/upstream/HttpDataSource$Factory", "", "Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceFactoryInvoker")]
	public interface IHttpDataSourceFactory : global::Com.Google.Android.Exoplayer2.Upstream.IDataSourceFactory, global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.upstream']/interface[@name='HttpDataSource.Factory']/method[@name='getDefaultRequestProperties' and count(parameter)=0]"
		global::Com.Google.Android.Exoplayer2.Upstream.HttpDataSourceRequestProperties DefaultRequestProperties {
			// Only a getter is bound. setDefaultRequestProperties returns the factory rather than
			// void, so it stays a separate method.
			[global::Android.Runtime.Register ("getDefaultRequestProperties", "()Lcom/google/android/exoplayer2/upstream/HttpDataSource$RequestProperties;", "GetGetDefaultRequestPropertiesHandler:Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceFactoryInvoker, fenreVio.ExoPlayer")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.upstream']/interface[@name='HttpDataSource.Factory']/method[@name='setDefaultRequestProperties' and count(parameter)=1 and parameter[1][@type='java.util.Map&lt;java.lang.String, java.lang.String&gt;']]"
		[global::Android.Runtime.Register ("setDefaultRequestProperties", "(Ljava/util/Map;)Lcom/google/android/exoplayer2/upstream/HttpDataSource$Factory;", "GetSetDefaultRequestProperties_Ljava_util_Map_Handler:Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceFactoryInvoker, fenreVio.ExoPlayer")]
		global::Com.Google.Android.Exoplayer2.Upstream.IHttpDataSourceFactory SetDefaultRequestProperties (global::System.Collections.Generic.IDictionary<string, string>? p0);

	}
}
