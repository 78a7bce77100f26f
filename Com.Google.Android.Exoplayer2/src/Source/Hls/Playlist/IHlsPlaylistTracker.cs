/*
 * Declares the managed face of the Java HLS playlist tracker: start, stop, refresh and snapshot
 * calls, listener registration, and read-only state such as the master playlist and whether the
 * stream is live. Start takes the primary listener, while AddListener and RemoveListener manage
 * PlaylistEventListener peers, which are callback interfaces declared alongside this one. The
 * interface itself holds no state; each call crosses JNI to the Java object.
 */
namespace Com.Google.Android.Exoplayer2.Source.Hls.Playlist {
	/// <summary>
	/// Binds HlsPlaylistTracker. Every member goes through the invoker named here, so the handler
	/// strings below must keep that exact type and assembly name, fenreVio.ExoPlayer.
	/// </summary>
	[global::Android.Runtime.Register("com/google/android/exoplayer2/source/hls/playlist/HlsPlaylistTracker", "", "Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerInvoker")]
	public interface IHlsPlaylistTracker : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{
		/// <summary>
		/// "()J" means no arguments and a Java long result, surfaced as a C# long that passes
		/// through as a 64-bit integer.
		/// </summary>
		long InitialStartTimeUs {
			[global::Android.Runtime.Register ("getInitialStartTimeUs", "()J", "GetGetInitialStartTimeUsHandler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerInvoker, fenreVio.ExoPlayer")] get;
		}
		/// <summary>
		/// This is a read-only boolean bound from isLive; it becomes a property because the Java
		/// method takes no arguments.
		/// </summary>
		bool IsLive {
			[global::Android.Runtime.Register ("isLive", "()Z", "GetIsLiveHandler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerInvoker, fenreVio.ExoPlayer")] get;
		}
		/// <summary>
		/// This getter is bound from getMasterPlaylist. The Get prefix is dropped for the C#
		/// property name, while the handler name keeps the doubled GetGet prefix.
		/// </summary>
		global::Com.Google.Android.Exoplayer2.Source.Hls.Playlist.HlsMasterPlaylist MasterPlaylist {
			[global::Android.Runtime.Register ("getMasterPlaylist", "()Lcom/google/android/exoplayer2/source/hls/playlist/HlsMasterPlaylist;", "GetGetMasterPlaylistHandler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerInvoker, fenreVio.ExoPlayer")] get;
		}

		/// <summary>
		/// The parameter is the nested Java type HlsPlaylistTracker$PlaylistEventListener,
		/// flattened in C# to IHlsPlaylistTrackerPlaylistEventListener. RemoveListener below takes
		/// the same type.
		/// </summary>
		[global::Android.Runtime.Register ("addListener", "(Lcom/google/android/exoplayer2/source/hls/playlist/HlsPlaylistTracker$PlaylistEventListener;)V", "GetAddListener_Lcom_google_android_exoplayer2_source_hls_playlist_HlsPlaylistTracker_PlaylistEventListener_Handler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerInvoker, fenreVio.ExoPlayer")]
		void AddListener (global::Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerPlaylistEventListener p0);

		/// <summary>
		/// The signature (Landroid/net/Uri;Z) means an Android Uri followed by a boolean, returning
		/// an HlsMediaPlaylist. The Uri crosses JNI as its Android.Net.Uri peer.
		/// </summary>
		[global::Android.Runtime.Register ("getPlaylistSnapshot", "(Landroid/net/Uri;Z)Lcom/google/android/exoplayer2/source/hls/playlist/HlsMediaPlaylist;", "GetGetPlaylistSnapshot_Landroid_net_Uri_ZHandler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerInvoker, fenreVio.ExoPlayer")]
		global::Com.Google.Android.Exoplayer2.Source.Hls.Playlist.HlsMediaPlaylist GetPlaylistSnapshot (global::Android.Net.Uri p0, bool p1);

		/// <summary>
		/// Takes the same Uri parameter as GetPlaylistSnapshot and returns a Java boolean.
		/// </summary>
		[global::Android.Runtime.Register ("isSnapshotValid", "(Landroid/net/Uri;)Z", "GetIsSnapshotValid_Landroid_net_Uri_Handler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerInvoker, fenreVio.ExoPlayer")]
		bool IsSnapshotValid (global::Android.Net.Uri p0);

		/// <summary>
		/// The Java method returns void, so any error it reports can reach the caller only as an
		/// exception raised through the JNI call.
		/// </summary>
		[global::Android.Runtime.Register ("maybeThrowPlaylistRefreshError", "(Landroid/net/Uri;)V", "GetMaybeThrowPlaylistRefreshError_Landroid_net_Uri_Handler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerInvoker, fenreVio.ExoPlayer")]
		void MaybeThrowPlaylistRefreshError (global::Android.Net.Uri p0);

		/// <summary>
		/// This is the parameterless counterpart of MaybeThrowPlaylistRefreshError. It has its own
		/// handler, so the two are bound separately despite their similar names.
		/// </summary>
		[global::Android.Runtime.Register ("maybeThrowPrimaryPlaylistRefreshError", "()V", "GetMaybeThrowPrimaryPlaylistRefreshErrorHandler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerInvoker, fenreVio.ExoPlayer")]
		void MaybeThrowPrimaryPlaylistRefreshError ();

		/// <summary>
		/// Takes a Uri and returns void. The handler suffix _Landroid_net_Uri_ mirrors the JNI
		/// parameter list, with its separators replaced by underscores.
		/// </summary>
		[global::Android.Runtime.Register ("refreshPlaylist", "(Landroid/net/Uri;)V", "GetRefreshPlaylist_Landroid_net_Uri_Handler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerInvoker, fenreVio.ExoPlayer")]
		void RefreshPlaylist (global::Android.Net.Uri p0);

		/// <summary>
		/// Counterpart to AddListener, taking the identical parameter type.
		/// </summary>
		[global::Android.Runtime.Register ("removeListener", "(Lcom/google/android/exoplayer2/source/hls/playlist/HlsPlaylistTracker$PlaylistEventListener;)V", "GetRemoveListener_Lcom_google_android_exoplayer2_source_hls_playlist_HlsPlaylistTracker_PlaylistEventListener_Handler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerInvoker, fenreVio.ExoPlayer")]
		void RemoveListener (global::Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerPlaylistEventListener p0);

		/// <summary>
		/// Start takes three arguments in this order: the Uri, a
		/// MediaSourceEventListener$EventDispatcher bound as
		/// MediaSourceEventListenerEventDispatcher, and a PrimaryPlaylistListener. The long handler
		/// name spells out all three.
		/// </summary>
		[global::Android.Runtime.Register ("start", "(Landroid/net/Uri;Lcom/google/android/exoplayer2/source/MediaSourceEventListener$EventDispatcher;Lcom/google/android/exoplayer2/source/hls/playlist/HlsPlaylistTracker$PrimaryPlaylistListener;)V", "GetStart_Landroid_net_Uri_Lcom_google_android_exoplayer2_source_MediaSourceEventListener_EventDispatcher_Lcom_google_android_exoplayer2_source_hls_playlist_HlsPlaylistTracker_PrimaryPlaylistListener_Handler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerInvoker, fenreVio.ExoPlayer")]
		void Start (global::Android.Net.Uri p0, global::Com.Google.Android.Exoplayer2.Source.MediaSourceEventListenerEventDispatcher p1, global::Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerPrimaryPlaylistListener p2);

		/// <summary>
		/// "()V" shows that Stop takes no arguments and returns nothing.
		/// </summary>
		[global::Android.Runtime.Register ("stop", "()V", "GetStopHandler:Com.Google.Android.Exoplayer2.Source.Hls.Playlist.IHlsPlaylistTrackerInvoker, fenreVio.ExoPlayer")]
		void Stop ();
	}
}
