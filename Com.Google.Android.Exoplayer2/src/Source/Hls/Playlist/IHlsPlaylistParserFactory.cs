/*
 * Binds the Java HlsPlaylistParserFactory, whose two createPlaylistParser overloads each return a
 * ParsingLoadable parser as a managed IParser peer.
 */
namespace Com.Google.Android.Exoplayer2.Source.Hls.Playlist {
	[global::Android.Runtime.Register("com/google/android/exoplayer2/source/hls/playlist/HlsPlaylistParserFactory", "", "Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistParserFactoryInvoker")]
	public interface IHlsPlaylistParserFactory : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{

		/// <summary>
		/// This is the no-argument overload. The $ in ParsingLoadable$Parser is JNI notation for
		/// the nested Parser type, which is bound here as ParsingLoadable.IParser.
		/// </summary>
		[global::Android.Runtime.Register ("createPlaylistParser", "()Lcom/google/android/exoplayer2/upstream/ParsingLoadable$Parser;", "GetCreatePlaylistParserHandler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistParserFactoryInvoker, fenreVio.ExoPlayer")]
		Com.Google.Android.Exoplayer2.Upstream.ParsingLoadable.IParser CreatePlaylistParser ();

		/// <summary>
		/// This overload shares the Java name createPlaylistParser with the one above, so only its
		/// JNI signature tells them apart. That signature lists an HlsMasterPlaylist and then an
		/// HlsMediaPlaylist, and the handler name encodes the same parameter types to stay
		/// distinct.
		/// </summary>
		[global::Android.Runtime.Register ("createPlaylistParser", "(Lcom/google/android/exoplayer2/source/hls/playlist/HlsMasterPlaylist;Lcom/google/android/exoplayer2/source/hls/playlist/HlsMediaPlaylist;)Lcom/google/android/exoplayer2/upstream/ParsingLoadable$Parser;", "GetCreatePlaylistParser_Lcom_google_android_exoplayer2_source_hls_playlist_HlsMasterPlaylist_Lcom_google_android_exoplayer2_source_hls_playlist_HlsMediaPlaylist_Handler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistParserFactoryInvoker, fenreVio.ExoPlayer")]
		Com.Google.Android.Exoplayer2.Upstream.ParsingLoadable.IParser CreatePlaylistParser (global::Com.Google.Android.Exoplayer2.Source.Hls.Playlist.HlsMasterPlaylist p0, global::Com.Google.Android.Exoplayer2.Source.Hls.Playlist.HlsMediaPlaylist p1);
	}
}
