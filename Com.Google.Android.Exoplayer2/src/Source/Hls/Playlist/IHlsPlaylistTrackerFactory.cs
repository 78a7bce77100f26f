/*
 * Binds the nested Java HlsPlaylistTracker$Factory. Its one method builds an IHlsPlaylistTracker
 * from a data source factory, a load error handling policy and a playlist parser factory.
 */
namespace Com.Google.Android.Exoplayer2.Source.Hls.Playlist {
	/// <summary>
	/// The $ in the Java name marks a nested type, which C# flattens into the single name
	/// IHlsPlaylistTrackerFactory.
	/// </summary>
	[global::Android.Runtime.Register("com/google/android/exoplayer2/source/hls/playlist/HlsPlaylistTracker$Factory", "", "Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerFactoryInvoker")]
	public interface IHlsPlaylistTrackerFactory : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{

		/// <summary>
		/// The three parameters keep the Java order shown in the signature. The result is a peer of
		/// the tracker interface, so calls on it go through that interface's own invoker.
		/// </summary>
		[global::Android.Runtime.Register ("createTracker", "(Lcom/google/android/exoplayer2/source/hls/HlsDataSourceFactory;Lcom/google/android/exoplayer2/upstream/LoadErrorHandlingPolicy;Lcom/google/android/exoplayer2/source/hls/playlist/HlsPlaylistParserFactory;)Lcom/google/android/exoplayer2/source/hls/playlist/HlsPlaylistTracker;", "GetCreateTracker_Lcom_google_android_exoplayer2_source_hls_HlsDataSourceFactory_Lcom_google_android_exoplayer2_upstream_LoadErrorHandlingPolicy_Lcom_google_android_exoplayer2_source_hls_playlist_HlsPlaylistParserFactory_Handler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerFactoryInvoker, fenreVio.ExoPlayer")]
		global::Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTracker CreateTracker (global::Com.Google.Android.Exoplayer2.Source.Hls.IHlsDataSourceFactory p0, global::Com.Google.Android.Exoplayer2.Upstream.ILoadErrorHandlingPolicy p1, global::Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistParserFactory p2);
	}
}
