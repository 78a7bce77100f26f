/*
 * Binds the nested PlaylistEventListener callback of the Java playlist tracker, which is
 * registered through IHlsPlaylistTracker.AddListener.
 */
namespace Com.Google.Android.Exoplayer2.Source.Hls.Playlist {
	[global::Android.Runtime.Register("com/google/android/exoplayer2/source/hls/playlist/HlsPlaylistTracker$PlaylistEventListener", "", "Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerPlaylistEventListenerInvoker")]
	public interface IHlsPlaylistTrackerPlaylistEventListener : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{

		/// <summary>
		/// The signature (Landroid/net/Uri;J)Z means a Uri and a Java long come in and a boolean
		/// goes back to the Java caller.
		/// </summary>
		[global::Android.Runtime.Register ("onPlaylistError", "(Landroid/net/Uri;J)Z", "GetOnPlaylistError_Landroid_net_Uri_JHandler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerPlaylistEventListenerInvoker, fenreVio.ExoPlayer")]
		bool OnPlaylistError (global::Android.Net.Uri p0, long p1);

		/// <summary>
		/// Takes no arguments and returns no result, so only the fact of the call carries
		/// information.
		/// </summary>
		[global::Android.Runtime.Register ("onPlaylistChanged", "()V", "GetOnPlaylistChangedHandler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerPlaylistEventListenerInvoker, fenreVio.ExoPlayer")]
		void OnPlaylistChanged ();
	}
}
