/*
 * Binds the nested Java DataSource$Factory, whose one method returns an IDataSource peer.
 */
namespace Com.Google.Android.Exoplayer2.Upstream {
	[global::Android.Runtime.Register("com/google/android/exoplayer2/upstream/DataSource$Factory", "", "Com.Google.Android.Exoplayer2.Upstream.IDataSourceFactoryInvoker")]
	public interface IDataSourceFactory : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{
		/// <summary>
		/// "()L...DataSource;" means no arguments and one DataSource object out.
		/// </summary>
		[global::Android.Runtime.Register ("createDataSource", "()Lcom/google/android/exoplayer2/upstream/DataSource;", "GetCreateDataSourceHandler:Com.Google.Android.Exoplayer2.Upstream.IDataSourceFactoryInvoker, fenreVio.ExoPlayer")]
		global::Com.Google.Android.Exoplayer2.Upstream.IDataSource CreateDataSource ();
	}
}
