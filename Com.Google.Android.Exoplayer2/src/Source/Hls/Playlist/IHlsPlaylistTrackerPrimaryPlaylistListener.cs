/*
 * Binds the Java PrimaryPlaylistListener, the listener handed to IHlsPlaylistTracker.Start as its
 * third argument.
 */
namespace Com.Google.Android.Exoplayer2.Source.Hls.Playlist {
	[global::Android.Runtime.Register("com/google/android/exoplayer2/source/hls/playlist/HlsPlaylistTracker$PrimaryPlaylistListener", "", "Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerPrimaryPlaylistListenerInvoker")]
	public interface IHlsPlaylistTrackerPrimaryPlaylistListener : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{

		/// <summary>
		/// Receives an HlsMediaPlaylist and returns void. The handler name embeds the full Java
		/// class path of that parameter to keep it unique.
		/// </summary>
		[global::Android.Runtime.Register ("onPrimaryPlaylistRefreshed", "(Lcom/google/android/exoplayer2/source/hls/playlist/HlsMediaPlaylist;)V", "GetOnPrimaryPlaylistRefreshed_Lcom_google_android_exoplayer2_source_hls_playlist_HlsMediaPlaylist_Handler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerPrimaryPlaylistListenerInvoker, fenreVio.ExoPlayer")]
		void OnPrimaryPlaylistRefreshed (global::Com.Google.Android.Exoplayer2.Source.Hls.Playlist.HlsMediaPlaylist p0);
	}
}
