/*
 * Binds a Java listener with four callbacks: OnTransferInitializing, OnTransferStart,
 * OnBytesTransferred and OnTransferEnd. Each receives an IDataSource, a nullable DataSpec and a
 * bool, and OnBytesTransferred also takes an int, as the JNI signatures ending in DataSpec;Z)V and
 * DataSpec;ZI)V show. Java reaches a managed implementation through the handler that each Register
 * attribute names in the invoker type. Changing a managed method's name or parameter types without
 * updating its attribute would break that link.
 */
namespace Com.Google.Android.Exoplayer2.Upstream {
	/// <summary>
	/// The interface extends IJavaObject and IJavaPeerable, so a managed implementation has to be a
	/// Java peer, normally by deriving from Java.Lang.Object, for Java to hold a reference to it.
	/// The third argument names the invoker that wraps Java-side implementations.
	/// </summary>
	[global::Android.Runtime.Register ("com/google/android/exoplayer2/upstream/TransferListener", "", "Com.Google.Android.Exoplayer2.Upstream.ITransferListenerInvoker")]
	public interface ITransferListener : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.upstream']/interface[@name='TransferListener']/method[@name='onBytesTransferred' and count(parameter)=4 and parameter[1][@type='com.google.android.exoplayer2.upstream.DataSource'] and parameter[2][@type='com.google.android.exoplayer2.upstream.DataSpec'] and parameter[3][@type='boolean'] and parameter[4][@type='int']]"
		[global::Android.Runtime.Register ("onBytesTransferred", "(Lcom/google/android/exoplayer2/upstream/DataSource;Lcom/google/android/exoplayer2/upstream/DataSpec;ZI)V", "GetOnBytesTransferred_Lcom_google_android_exoplayer2_upstream_DataSource_Lcom_google_android_exoplayer2_upstream_DataSpec_ZIHandler:Com.Google.Android.Exoplayer2.Upstream.ITransferListenerInvoker, fenreVio.ExoPlayer")]
		void OnBytesTransferred (global::Com.Google.Android.Exoplayer2.Upstream.IDataSource p0, global::Com.Google.Android.Exoplayer2.Upstream.DataSpec? p1, bool p2, int p3);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.upstream']/interface[@name='TransferListener']/method[@name='onTransferEnd' and count(parameter)=3 and parameter[1][@type='com.google.android.exoplayer2.upstream.DataSource'] and parameter[2][@type='com.google.android.exoplayer2.upstream.DataSpec'] and parameter[3][@type='boolean']]"
		[global::Android.Runtime.Register ("onTransferEnd", "(Lcom/google/android/exoplayer2/upstream/DataSource;Lcom/google/android/exoplayer2/upstream/DataSpec;Z)V", "GetOnTransferEnd_Lcom_google_android_exoplayer2_upstream_DataSource_Lcom_google_android_exoplayer2_upstream_DataSpec_ZHandler:Com.Google.Android.Exoplayer2.Upstream.ITransferListenerInvoker, fenreVio.ExoPlayer")]
		void OnTransferEnd (global::Com.Google.Android.Exoplayer2.Upstream.IDataSource p0, global::Com.Google.Android.Exoplayer2.Upstream.DataSpec? p1, bool p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.upstream']/interface[@name='TransferListener']/method[@name='onTransferInitializing' and count(parameter)=3 and parameter[1][@type='com.google.android.exoplayer2.upstream.DataSource'] and parameter[2][@type='com.google.android.exoplayer2.upstream.DataSpec'] and parameter[3][@type='boolean']]"
		[global::Android.Runtime.Register ("onTransferInitializing", "(Lcom/google/android/exoplayer2/upstream/DataSource;Lcom/google/android/exoplayer2/upstream/DataSpec;Z)V", "GetOnTransferInitializing_Lcom_google_android_exoplayer2_upstream_DataSource_Lcom_google_android_exoplayer2_upstream_DataSpec_ZHandler:Com.Google.Android.Exoplayer2.Upstream.ITransferListenerInvoker, fenreVio.ExoPlayer")]
		void OnTransferInitializing (global::Com.Google.Android.Exoplayer2.Upstream.IDataSource p0, global::Com.Google.Android.Exoplayer2.Upstream.DataSpec? p1, bool p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.upstream']/interface[@name='TransferListener']/method[@name='onTransferStart' and count(parameter)=3 and parameter[1][@type='com.google.android.exoplayer2.upstream.DataSource'] and parameter[2][@type='com.google.android.exoplayer2.upstream.DataSpec'] and parameter[3][@type='boolean']]"
		[global::Android.Runtime.Register ("onTransferStart", "(Lcom/google/android/exoplayer2/upstream/DataSource;Lcom/google/android/exoplayer2/upstream/DataSpec;Z)V", "GetOnTransferStart_Lcom_google_android_exoplayer2_upstream_DataSource_Lcom_google_android_exoplayer2_upstream_DataSpec_ZHandler:Com.Google.Android.Exoplayer2.Upstream.ITransferListenerInvoker, fenreVio.ExoPlayer")]
		void OnTransferStart (global::Com.Google.Android.Exoplayer2.Upstream.IDataSource p0, global::Com.Google.Android.Exoplayer2.Upstream.DataSpec? p1, bool p2);

	}
}
