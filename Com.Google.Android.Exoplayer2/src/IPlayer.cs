namespace Com.Google.Android.Exoplayer2
{
	/// <summary>
	///   <para>A media player interface defining traditional high-level functionality, such as the ability to play, pause, seek and query properties of the current media.</para>
	/// </summary>
	/// <java-name>com/google/android/exoplayer2/Player</java-name>
	[global::Android.Runtime.Register ("com/google/android/exoplayer2/Player", "", "Com.Google.Android.Exoplayer2.IPlayerInvoker")]
	public interface IPlayer : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {

		/// <summary>
		///   <para>Returns the <see cref="global::Android.OS.Looper" /> associated with the application thread that is used to access the player and on which player events are received.</para>
		/// </summary>
		/// <java-name>getApplicationLooper</java-name>
		global::Android.OS.Looper ApplicationLooper {
		// Each Register entry pairs a Java method name and JNI signature with a connector string
		// of the form "handler:invoker type, assembly". The connector must name the invoker class
		// and the assembly exactly, here fenreVio.ExoPlayer. If either is renamed without updating
		// every connector string, the handlers cannot be found when a Java implementation calls
		// into managed code.
		[global::Android.Runtime.Register ("getApplicationLooper", "()Landroid/os/Looper;", "GetGetApplicationLooperHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the component of this <see cref="IPlayer" /> for audio output, or <c>null</c> if audio is not supported.</para>
		/// </summary>
		/// <java-name>getAudioComponent</java-name>
		global::Com.Google.Android.Exoplayer2.IPlayerAudioComponent AudioComponent {
		// May return null when the player has no audio output. Callers must check before using the
		// component.
		[global::Android.Runtime.Register ("getAudioComponent", "()Lcom/google/android/exoplayer2/Player$AudioComponent;", "GetGetAudioComponentHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns an estimate of the percentage in the current content window or ad up to which data is buffered, or 0 if no estimate is available.</para>
		/// </summary>
		/// <java-name>getBufferedPercentage</java-name>
		int BufferedPercentage {
		// Zero means either nothing is buffered or no estimate exists, and the two cases cannot be
		// told apart from this value alone.
		[global::Android.Runtime.Register ("getBufferedPercentage", "()I", "GetGetBufferedPercentageHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns an estimate of the position in the current content window or ad up to which data is buffered, in milliseconds.</para>
		/// </summary>
		/// <java-name>getBufferedPosition</java-name>
		long BufferedPosition {
		// The value is a Java long ("J"), in milliseconds, and maps directly to a C# long.
		[global::Android.Runtime.Register ("getBufferedPosition", "()J", "GetGetBufferedPositionHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns an estimate of the content position in the current content window up to which data is buffered, in milliseconds. If no ad is playing, this is the same as <see cref="BufferedPosition" />.</para>
		/// </summary>
		/// <java-name>getContentBufferedPosition</java-name>
		long ContentBufferedPosition {
		[global::Android.Runtime.Register ("getContentBufferedPosition", "()J", "GetGetContentBufferedPositionHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the duration of the current content window in milliseconds, or <c>C.TIME_UNSET</c> if the duration is not known. If no ad is playing, this is the same as <see cref="Duration" />.</para>
		/// </summary>
		/// <java-name>getContentDuration</java-name>
		long ContentDuration {
		// The value may be the unset-time sentinel rather than a real duration. Check for it
		// before doing arithmetic, for example before computing remaining time as ContentDuration
		// minus ContentPosition.
		[global::Android.Runtime.Register ("getContentDuration", "()J", "GetGetContentDurationHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the content position that will be played once all ads in the ad group have finished playing, in milliseconds. If no ad is playing, this is the same as <see cref="CurrentPosition" />.</para>
		/// </summary>
		/// <java-name>getContentPosition</java-name>
		long ContentPosition {
		[global::Android.Runtime.Register ("getContentPosition", "()J", "GetGetContentPositionHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the index of the ad group that is currently playing, or <c>C.INDEX_UNSET</c> if no ad is playing.</para>
		/// </summary>
		/// <java-name>getCurrentAdGroupIndex</java-name>
		int CurrentAdGroupIndex {
		[global::Android.Runtime.Register ("getCurrentAdGroupIndex", "()I", "GetGetCurrentAdGroupIndexHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>If <see cref="IsPlayingAd" /> is <c>true</c>, returns the index of the ad in its ad group, otherwise <c>C.INDEX_UNSET</c>.</para>
		/// </summary>
		/// <java-name>getCurrentAdIndexInAdGroup</java-name>
		int CurrentAdIndexInAdGroup {
		[global::Android.Runtime.Register ("getCurrentAdIndexInAdGroup", "()I", "GetGetCurrentAdIndexInAdGroupHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the offset of the current playback position from the live edge in milliseconds, or <c>C.TIME_UNSET</c> if <see cref="IsCurrentWindowLive" /> is <c>false</c>.</para>
		/// </summary>
		/// <java-name>getCurrentLiveOffset</java-name>
		long CurrentLiveOffset {
		// The value is the unset-time sentinel whenever the current window is not live, so test
		// IsCurrentWindowLive first.
		[global::Android.Runtime.Register ("getCurrentLiveOffset", "()J", "GetGetCurrentLiveOffsetHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the current manifest. Its type depends on the type of media being played. May be <c>null</c>.</para>
		/// </summary>
		/// <java-name>getCurrentManifest</java-name>
		global::Java.Lang.Object CurrentManifest {
		// The JNI return type is plain java/lang/Object because the manifest type depends on the
		// media. Callers must cast it, and the result may be null.
		[global::Android.Runtime.Register ("getCurrentManifest", "()Ljava/lang/Object;", "GetGetCurrentManifestHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the currently playing <see cref="Com.Google.Android.Exoplayer2.MediaItem" />.</para>
		/// </summary>
		/// <java-name>getCurrentMediaItem</java-name>
		global::Com.Google.Android.Exoplayer2.MediaItem CurrentMediaItem {
		[global::Android.Runtime.Register ("getCurrentMediaItem", "()Lcom/google/android/exoplayer2/MediaItem;", "GetGetCurrentMediaItemHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the index of the period currently being played.</para>
		/// </summary>
		/// <java-name>getCurrentPeriodIndex</java-name>
		int CurrentPeriodIndex {
		[global::Android.Runtime.Register ("getCurrentPeriodIndex", "()I", "GetGetCurrentPeriodIndexHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the playback position in the current content window or ad, in milliseconds, or the prospective position in milliseconds if the current timeline is empty.</para>
		/// </summary>
		/// <java-name>getCurrentPosition</java-name>
		long CurrentPosition {
		[global::Android.Runtime.Register ("getCurrentPosition", "()J", "GetGetCurrentPositionHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the static metadata of the currently selected tracks.</para>
		/// </summary>
		/// <java-name>getCurrentStaticMetadata</java-name>
		global::System.Collections.Generic.IList<global::Com.Google.Android.Exoplayer2.Metadata.Metadata> CurrentStaticMetadata {
		// The JNI signature returns a raw java/util/List. The generic element type exists only on
		// the C# side and is not enforced by the Java signature.
		[global::Android.Runtime.Register ("getCurrentStaticMetadata", "()Ljava/util/List;", "GetGetCurrentStaticMetadataHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the tag of the currently playing window, or <c>null</c> if no tag was set.</para>
		/// </summary>
		/// <java-name>getCurrentTag</java-name>
		global::Java.Lang.Object CurrentTag {
		// Null is returned when no tag was set, so callers must not assume a value.
		[global::Android.Runtime.Register ("getCurrentTag", "()Ljava/lang/Object;", "GetGetCurrentTagHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the current <see cref="Com.Google.Android.Exoplayer2.Timeline" />, which may be empty.</para>
		/// </summary>
		/// <java-name>getCurrentTimeline</java-name>
		global::Com.Google.Android.Exoplayer2.Timeline CurrentTimeline {
		[global::Android.Runtime.Register ("getCurrentTimeline", "()Lcom/google/android/exoplayer2/Timeline;", "GetGetCurrentTimelineHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the available track groups.</para>
		/// </summary>
		/// <java-name>getCurrentTrackGroups</java-name>
		global::Com.Google.Android.Exoplayer2.Source.TrackGroupArray CurrentTrackGroups {
		[global::Android.Runtime.Register ("getCurrentTrackGroups", "()Lcom/google/android/exoplayer2/source/TrackGroupArray;", "GetGetCurrentTrackGroupsHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the current track selections for each renderer.</para>
		/// </summary>
		/// <java-name>getCurrentTrackSelections</java-name>
		global::Com.Google.Android.Exoplayer2.Trackselection.TrackSelectionArray CurrentTrackSelections {
		[global::Android.Runtime.Register ("getCurrentTrackSelections", "()Lcom/google/android/exoplayer2/trackselection/TrackSelectionArray;", "GetGetCurrentTrackSelectionsHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the index of the current window in the <see cref="Com.Google.Android.Exoplayer2.Timeline" />, or the prospective window index if the <see cref="Com.Google.Android.Exoplayer2.Timeline" /> is empty.</para>
		/// </summary>
		/// <java-name>getCurrentWindowIndex</java-name>
		int CurrentWindowIndex {
		// With an empty timeline this is the prospective index, so it can be non-negative even
		// though the timeline has no window at that index.
		[global::Android.Runtime.Register ("getCurrentWindowIndex", "()I", "GetGetCurrentWindowIndexHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the component of this <see cref="IPlayer" /> for the associated device, or <c>null</c> if not supported</para>
		/// </summary>
		/// <java-name>getDeviceComponent</java-name>
		global::Com.Google.Android.Exoplayer2.IPlayerDeviceComponent DeviceComponent {
		// May return null when the device component is not supported.
		[global::Android.Runtime.Register ("getDeviceComponent", "()Lcom/google/android/exoplayer2/Player$DeviceComponent;", "GetGetDeviceComponentHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the duration of the current content window or ad in milliseconds, or <c>C.TIME_UNSET</c> if the duration is not known.</para>
		/// </summary>
		/// <java-name>getDuration</java-name>
		long Duration {
		// The value may be the unset-time sentinel while the duration is unknown, so compare
		// against it before use.
		[global::Android.Runtime.Register ("getDuration", "()J", "GetGetDurationHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns whether a next window exists.</para>
		/// </summary>
		/// <java-name>hasNext</java-name>
		bool HasNext {
		[global::Android.Runtime.Register ("hasNext", "()Z", "GetHasNextHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns whether a previous window exists.</para>
		/// </summary>
		/// <java-name>hasPrevious</java-name>
		bool HasPrevious {
		[global::Android.Runtime.Register ("hasPrevious", "()Z", "GetHasPreviousHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns true if the current window is dynamic.</para>
		/// </summary>
		/// <java-name>isCurrentWindowDynamic</java-name>
		bool IsCurrentWindowDynamic {
		[global::Android.Runtime.Register ("isCurrentWindowDynamic", "()Z", "GetIsCurrentWindowDynamicHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns whether the current window is live, or <c>false</c> if the timeline is empty.</para>
		/// </summary>
		/// <java-name>isCurrentWindowLive</java-name>
		bool IsCurrentWindowLive {
		[global::Android.Runtime.Register ("isCurrentWindowLive", "()Z", "GetIsCurrentWindowLiveHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns true if the current window is seekable.</para>
		/// </summary>
		/// <java-name>isCurrentWindowSeekable</java-name>
		bool IsCurrentWindowSeekable {
		[global::Android.Runtime.Register ("isCurrentWindowSeekable", "()Z", "GetIsCurrentWindowSeekableHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns whether the player is currently loading the source.</para>
		/// </summary>
		/// <java-name>isLoading</java-name>
		bool IsLoading {
		[global::Android.Runtime.Register ("isLoading", "()Z", "GetIsLoadingHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns whether the player is playing.</para>
		/// </summary>
		/// <java-name>isPlaying</java-name>
		bool IsPlaying {
		[global::Android.Runtime.Register ("isPlaying", "()Z", "GetIsPlayingHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns whether the player is currently playing an ad.</para>
		/// </summary>
		/// <java-name>isPlayingAd</java-name>
		bool IsPlayingAd {
		[global::Android.Runtime.Register ("isPlayingAd", "()Z", "GetIsPlayingAdHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the number of media items</para>
		/// </summary>
		/// <java-name>getMediaItemCount</java-name>
		int MediaItemCount {
		[global::Android.Runtime.Register ("getMediaItemCount", "()I", "GetGetMediaItemCountHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the component of this <see cref="IPlayer" /> for metadata output, or <c>null</c> if metadata is not supported.</para>
		/// </summary>
		/// <java-name>getMetadataComponent</java-name>
		global::Com.Google.Android.Exoplayer2.IPlayerMetadataComponent MetadataComponent {
		[global::Android.Runtime.Register ("getMetadataComponent", "()Lcom/google/android/exoplayer2/Player$MetadataComponent;", "GetGetMetadataComponentHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the index of the window that will be played if <see cref="Next()" /> is called, which may depend on the current repeat mode and whether shuffle mode is enabled. Returns <c>C.INDEX_UNSET</c> if <see cref="HasNext" /> is <c>false</c>.</para>
		/// </summary>
		/// <java-name>getNextWindowIndex</java-name>
		int NextWindowIndex {
		// The value depends on the repeat and shuffle modes, and it is the unset-index sentinel
		// when HasNext is false. Read it in the same state as HasNext; a mode change between the
		// two reads can make them disagree.
		[global::Android.Runtime.Register ("getNextWindowIndex", "()I", "GetGetNextWindowIndexHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Whether playback proceeds as soon as the player is ready.</para>
		/// </summary>
		/// <java-name>getPlayWhenReady</java-name>
		bool PlayWhenReady {
		// Getter and setter each carry their own Register attribute and their own JNI signature,
		// "()Z" and "(Z)V". Adding or moving one accessor requires keeping its pair intact.
		[global::Android.Runtime.Register ("getPlayWhenReady", "()Z", "GetGetPlayWhenReadyHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]get; [global::Android.Runtime.Register ("setPlayWhenReady", "(Z)V", "GetSetPlayWhenReady_ZHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]set; }

		/// <summary>
		///   <para>Returns the error that caused playback to fail, or <c>null</c> if there is none.</para>
		/// </summary>
		/// <java-name>getPlaybackError</java-name>
		global::Com.Google.Android.Exoplayer2.ExoPlaybackException PlaybackError {
		// This property and PlayerError are bound to different Java methods, getPlaybackError and
		// getPlayerError, but share the same return type and description.
		[global::Android.Runtime.Register ("getPlaybackError", "()Lcom/google/android/exoplayer2/ExoPlaybackException;", "GetGetPlaybackErrorHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>The current playback <see cref="Com.Google.Android.Exoplayer2.PlaybackParameters" />. </para>
		/// </summary>
		/// <java-name>getPlaybackParameters</java-name>
		global::Com.Google.Android.Exoplayer2.PlaybackParameters PlaybackParameters {
		// The setter takes a Java object in its signature, so the connector name encodes the full
		// class path with slashes turned into underscores.
		[global::Android.Runtime.Register ("getPlaybackParameters", "()Lcom/google/android/exoplayer2/PlaybackParameters;", "GetGetPlaybackParametersHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]get; [global::Android.Runtime.Register ("setPlaybackParameters", "(Lcom/google/android/exoplayer2/PlaybackParameters;)V", "GetSetPlaybackParameters_Lcom_google_android_exoplayer2_PlaybackParameters_Handler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]set; }

		/// <summary>
		///   <para>Returns the current playback state of the player.</para>
		/// </summary>
		/// <java-name>getPlaybackState</java-name>
		global::Com.Google.Android.Exoplayer2.PlaybackState PlaybackState {
		// The JNI signature returns a Java int ("()I"), yet the C# property is typed as
		// PlaybackState. The int is reinterpreted as that enum, so every enum member's value must
		// equal the matching Java constant. A value with no member still comes through as an
		// unnamed enum value and is not rejected.
		[global::Android.Runtime.Register ("getPlaybackState", "()I", "GetGetPlaybackStateHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the reason playback is suppressed even though <see cref="PlayWhenReady" /> is <c>true</c>, or the "none" reason if playback is not suppressed.</para>
		/// </summary>
		/// <java-name>getPlaybackSuppressionReason</java-name>
		global::Com.Google.Android.Exoplayer2.PlaybackSuppressionReason PlaybackSuppressionReason {
		// As with PlaybackState, "()I" is exposed as an enum. The enum values must track the Java
		// int constants one for one, or the reasons are misread without any error.
		[global::Android.Runtime.Register ("getPlaybackSuppressionReason", "()I", "GetGetPlaybackSuppressionReasonHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the error that caused playback to fail, or <c>null</c> if there is none.</para>
		/// </summary>
		/// <java-name>getPlayerError</java-name>
		global::Com.Google.Android.Exoplayer2.ExoPlaybackException PlayerError {
		// Returns null when no error has occurred.
		[global::Android.Runtime.Register ("getPlayerError", "()Lcom/google/android/exoplayer2/ExoPlaybackException;", "GetGetPlayerErrorHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the index of the window that will be played if <see cref="Previous()" /> is called, which may depend on the current repeat mode and whether shuffle mode is enabled. Returns <c>C.INDEX_UNSET</c> if <see cref="HasPrevious" /> is <c>false</c>.</para>
		/// </summary>
		/// <java-name>getPreviousWindowIndex</java-name>
		int PreviousWindowIndex {
		// The value is the unset-index sentinel when HasPrevious is false, and it depends on the
		// current repeat and shuffle modes.
		[global::Android.Runtime.Register ("getPreviousWindowIndex", "()I", "GetGetPreviousWindowIndexHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the number of renderers.</para>
		/// </summary>
		/// <java-name>getRendererCount</java-name>
		int RendererCount {
		// Valid indices for the renderer type lookup run from 0 to this count minus one.
		[global::Android.Runtime.Register ("getRendererCount", "()I", "GetGetRendererCountHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>The current repeat mode.</para>
		/// </summary>
		/// <java-name>getRepeatMode</java-name>
		global::Com.Google.Android.Exoplayer2.RepeatMode RepeatMode {
		// Both accessors carry int in their signatures ("()I" and "(I)V"), so RepeatMode values
		// cross as raw ints. A C# value with no Java counterpart is passed through unchecked.
		[global::Android.Runtime.Register ("getRepeatMode", "()I", "GetGetRepeatModeHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]get; [global::Android.Runtime.Register ("setRepeatMode", "(I)V", "GetSetRepeatMode_IHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]set; }

		/// <summary>
		///   <para>Returns whether shuffling of media items is enabled.</para>
		/// </summary>
		/// <java-name>getShuffleModeEnabled</java-name>
		bool ShuffleModeEnabled {
		// Changing this value can change NextWindowIndex and PreviousWindowIndex, so re-read them
		// after setting it.
		[global::Android.Runtime.Register ("getShuffleModeEnabled", "()Z", "GetGetShuffleModeEnabledHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]get; [global::Android.Runtime.Register ("setShuffleModeEnabled", "(Z)V", "GetSetShuffleModeEnabled_ZHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]set; }

		/// <summary>
		///   <para>Returns the component of this <see cref="IPlayer" /> for text output, or <c>null</c> if text output is not supported.</para>
		/// </summary>
		/// <java-name>getTextComponent</java-name>
		global::Com.Google.Android.Exoplayer2.IPlayerTextComponent TextComponent {
		// May return null when text output is not supported.
		[global::Android.Runtime.Register ("getTextComponent", "()Lcom/google/android/exoplayer2/Player$TextComponent;", "GetGetTextComponentHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns an estimate of the total buffered duration from the current position, in milliseconds. This includes pre-buffered data for subsequent windows and buffered data after the current position within the current window.</para>
		/// </summary>
		/// <java-name>getTotalBufferedDuration</java-name>
		long TotalBufferedDuration {
		// This estimate includes data buffered for later windows, so it can exceed the remaining
		// time in the current window.
		[global::Android.Runtime.Register ("getTotalBufferedDuration", "()J", "GetGetTotalBufferedDurationHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}

		/// <summary>
		///   <para>Returns the component of this <see cref="IPlayer" /> for video output, or <c>null</c> if video is not supported.</para>
		/// </summary>
		/// <java-name>getVideoComponent</java-name>
		global::Com.Google.Android.Exoplayer2.IPlayerVideoComponent VideoComponent {
		// May return null when video is not supported.
		[global::Android.Runtime.Register ("getVideoComponent", "()Lcom/google/android/exoplayer2/Player$VideoComponent;", "GetGetVideoComponentHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")] get;}


		/// <summary>
		///   <para>Registers a listener to receive all events from the player.</para>
		/// </summary>
		/// <java-name>addListener</java-name>
		[global::Android.Runtime.Register ("addListener", "(Lcom/google/android/exoplayer2/Player$EventListener;)V", "GetAddListener_Lcom_google_android_exoplayer2_Player_EventListener_Handler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void AddListener (global::Com.Google.Android.Exoplayer2.IPlayerEventListener p0);


		/// <summary>
		///   <para>Adds a media item to the end of the playlist. </para>
		/// </summary>
		/// <java-name>addMediaItem</java-name>
		[global::Android.Runtime.Register ("addMediaItem", "(Lcom/google/android/exoplayer2/MediaItem;)V", "GetAddMediaItem_Lcom_google_android_exoplayer2_MediaItem_Handler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void AddMediaItem (global::Com.Google.Android.Exoplayer2.MediaItem p0);


		/// <summary>
		///   <para>Adds a media item at the given index of the playlist. </para>
		/// </summary>
		/// <java-name>addMediaItem</java-name>
		[global::Android.Runtime.Register ("addMediaItem", "(ILcom/google/android/exoplayer2/MediaItem;)V", "GetAddMediaItem_ILcom_google_android_exoplayer2_MediaItem_Handler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void AddMediaItem (int p0, global::Com.Google.Android.Exoplayer2.MediaItem p1);


		/// <summary>
		///   <para>Adds a list of media items at the given index of the playlist. </para>
		/// </summary>
		/// <java-name>addMediaItems</java-name>
		[global::Android.Runtime.Register ("addMediaItems", "(ILjava/util/List;)V", "GetAddMediaItems_ILjava_util_List_Handler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void AddMediaItems (int p0, global::System.Collections.Generic.IList<global::Com.Google.Android.Exoplayer2.MediaItem>? p1);


		/// <summary>
		///   <para>Adds a list of media items to the end of the playlist. </para>
		/// </summary>
		/// <java-name>addMediaItems</java-name>
		[global::Android.Runtime.Register ("addMediaItems", "(Ljava/util/List;)V", "GetAddMediaItems_Ljava_util_List_Handler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void AddMediaItems (global::System.Collections.Generic.IList<global::Com.Google.Android.Exoplayer2.MediaItem>? p0);


		/// <summary>
		///   <para>Clears the playlist.</para>
		/// </summary>
		/// <java-name>clearMediaItems</java-name>
		[global::Android.Runtime.Register ("clearMediaItems", "()V", "GetClearMediaItemsHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void ClearMediaItems ();


		/// <summary>
		///   <para>Returns the <see cref="Com.Google.Android.Exoplayer2.MediaItem" /> at the given index.</para>
		/// </summary>
		/// <java-name>getMediaItemAt</java-name>
		[global::Android.Runtime.Register ("getMediaItemAt", "(I)Lcom/google/android/exoplayer2/MediaItem;", "GetGetMediaItemAt_IHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		global::Com.Google.Android.Exoplayer2.MediaItem GetMediaItemAt (int p0);


		/// <summary>
		///   <para>Returns the track type that the renderer at a given index handles.</para>
		/// </summary>
		/// <java-name>getRendererType</java-name>
		[global::Android.Runtime.Register ("getRendererType", "(I)I", "GetGetRendererType_IHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		[return: global::Android.Runtime.GeneratedEnum]
		global::Com.Google.Android.Exoplayer2.TrackType GetRendererType (int p0);


		/// <summary>
		///   <para>Moves the media item at the given index to the new index.</para>
		/// </summary>
		/// <java-name>moveMediaItem</java-name>
		[global::Android.Runtime.Register ("moveMediaItem", "(II)V", "GetMoveMediaItem_IIHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void MoveMediaItem (int p0, int p1);


		/// <summary>
		///   <para>Moves the media item range to the new index.</para>
		/// </summary>
		/// <java-name>moveMediaItems</java-name>
		[global::Android.Runtime.Register ("moveMediaItems", "(III)V", "GetMoveMediaItems_IIIHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void MoveMediaItems (int p0, int p1, int p2);


		/// <summary>
		///   <para>Skips to the default position of the next window, which may depend on the current repeat mode and whether shuffle mode is enabled. Does nothing if <see cref="HasNext" /> is <c>false</c>.</para>
		/// </summary>
		/// <java-name>next</java-name>
		[global::Android.Runtime.Register ("next", "()V", "GetNextHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void Next ();


		/// <summary>
		///   <para>Pauses playback.Equivalent to <c>setPlayWhenReady(false)</c>.</para>
		/// </summary>
		/// <java-name>pause</java-name>
		[global::Android.Runtime.Register ("pause", "()V", "GetPauseHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void Pause ();


		/// <summary>
		///   <para>Resumes playback as soon as the player is ready. Equivalent to <c>setPlayWhenReady(true)</c>.</para>
		/// </summary>
		/// <java-name>play</java-name>
		[global::Android.Runtime.Register ("play", "()V", "GetPlayHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void Play ();


		/// <summary>
		///   <para>Prepares the player.</para>
		/// </summary>
		/// <java-name>prepare</java-name>
		[global::Android.Runtime.Register ("prepare", "()V", "GetPrepareHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void Prepare ();


		/// <summary>
		///   <para>Skips to the default position of the previous window, which may depend on the current repeat mode and whether shuffle mode is enabled. Does nothing if <see cref="HasPrevious" /> is <c>false</c>.</para>
		/// </summary>
		/// <java-name>previous</java-name>
		[global::Android.Runtime.Register ("previous", "()V", "GetPreviousHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void Previous ();


		/// <summary>
		///   <para>Releases the player.This method must be called when the player is no longer required.Do not use the player after calling this method.</para>
		/// </summary>
		/// <java-name>release</java-name>
		[global::Android.Runtime.Register ("release", "()V", "GetReleaseHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void Release ();


		/// <summary>
		///   <para>Unregister to no longer receive events from the player.  </para>
		/// </summary>
		/// <java-name>removeListener</java-name>
		[global::Android.Runtime.Register ("removeListener", "(Lcom/google/android/exoplayer2/Player$EventListener;)V", "GetRemoveListener_Lcom_google_android_exoplayer2_Player_EventListener_Handler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void RemoveListener (global::Com.Google.Android.Exoplayer2.IPlayerEventListener p0);


		/// <summary>
		///   <para>Removes the media item at the given index of the playlist. </para>
		/// </summary>
		/// <java-name>removeMediaItem</java-name>
		[global::Android.Runtime.Register ("removeMediaItem", "(I)V", "GetRemoveMediaItem_IHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void RemoveMediaItem (int p0);


		/// <summary>
		///   <para>Removes a range of media items from the playlist. </para>
		/// </summary>
		/// <java-name>removeMediaItems</java-name>
		[global::Android.Runtime.Register ("removeMediaItems", "(II)V", "GetRemoveMediaItems_IIHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void RemoveMediaItems (int p0, int p1);


		/// <summary>
		///   <para>Seeks to a position in milliseconds in the specified window.</para>
		/// </summary>
		/// <java-name>seekTo</java-name>
		[global::Android.Runtime.Register ("seekTo", "(IJ)V", "GetSeekTo_IJHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void SeekTo (int p0, long p1);


		/// <summary>
		///   <para>Seeks to a position in milliseconds in the current window. </para>
		/// </summary>
		/// <java-name>seekTo</java-name>
		[global::Android.Runtime.Register ("seekTo", "(J)V", "GetSeekTo_JHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void SeekTo (long p0);


		/// <summary>
		///   <para>Seeks to the default position associated with the current window.</para>
		/// </summary>
		/// <java-name>seekToDefaultPosition</java-name>
		[global::Android.Runtime.Register ("seekToDefaultPosition", "()V", "GetSeekToDefaultPositionHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void SeekToDefaultPosition ();


		/// <summary>
		///   <para>Seeks to the default position associated with the specified window.</para>
		/// </summary>
		/// <java-name>seekToDefaultPosition</java-name>
		[global::Android.Runtime.Register ("seekToDefaultPosition", "(I)V", "GetSeekToDefaultPosition_IHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void SeekToDefaultPosition (int p0);



		/// <summary>
		///   <para>Clears the playlist and adds the specified <see cref="Com.Google.Android.Exoplayer2.MediaItem" />.</para>
		/// </summary>
		/// <java-name>setMediaItem</java-name>
		[global::Android.Runtime.Register ("setMediaItem", "(Lcom/google/android/exoplayer2/MediaItem;)V", "GetSetMediaItem_Lcom_google_android_exoplayer2_MediaItem_Handler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void SetMediaItem (global::Com.Google.Android.Exoplayer2.MediaItem p0);


		/// <summary>
		///   <para>Clears the playlist and adds the specified <see cref="Com.Google.Android.Exoplayer2.MediaItem" />. </para>
		/// </summary>
		/// <java-name>setMediaItem</java-name>
		[global::Android.Runtime.Register ("setMediaItem", "(Lcom/google/android/exoplayer2/MediaItem;Z)V", "GetSetMediaItem_Lcom_google_android_exoplayer2_MediaItem_ZHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void SetMediaItem (global::Com.Google.Android.Exoplayer2.MediaItem p0, bool p1);


		/// <summary>
		///   <para>Clears the playlist and adds the specified <see cref="Com.Google.Android.Exoplayer2.MediaItem" />.</para>
		/// </summary>
		/// <java-name>setMediaItem</java-name>
		[global::Android.Runtime.Register ("setMediaItem", "(Lcom/google/android/exoplayer2/MediaItem;J)V", "GetSetMediaItem_Lcom_google_android_exoplayer2_MediaItem_JHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void SetMediaItem (global::Com.Google.Android.Exoplayer2.MediaItem p0, long p1);


		/// <summary>
		///   <para>Clears the playlist and adds the specified <see cref="Com.Google.Android.Exoplayer2.MediaItem" />s.</para>
		/// </summary>
		/// <java-name>setMediaItems</java-name>
		[global::Android.Runtime.Register ("setMediaItems", "(Ljava/util/List;)V", "GetSetMediaItems_Ljava_util_List_Handler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void SetMediaItems (global::System.Collections.Generic.IList<global::Com.Google.Android.Exoplayer2.MediaItem>? p0);


		/// <summary>
		///   <para>Clears the playlist and adds the specified <see cref="Com.Google.Android.Exoplayer2.MediaItem" />s. </para>
		/// </summary>
		/// <java-name>setMediaItems</java-name>
		[global::Android.Runtime.Register ("setMediaItems", "(Ljava/util/List;Z)V", "GetSetMediaItems_Ljava_util_List_ZHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void SetMediaItems (global::System.Collections.Generic.IList<global::Com.Google.Android.Exoplayer2.MediaItem>? p0, bool p1);


		/// <summary>
		///   <para>Clears the playlist, adds the specified <see cref="Com.Google.Android.Exoplayer2.MediaItem" />s and resets the position to the specified start window index and start position in milliseconds.</para>
		/// </summary>
		/// <java-name>setMediaItems</java-name>
		[global::Android.Runtime.Register ("setMediaItems", "(Ljava/util/List;IJ)V", "GetSetMediaItems_Ljava_util_List_IJHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void SetMediaItems (global::System.Collections.Generic.IList<global::Com.Google.Android.Exoplayer2.MediaItem>? p0, int p1, long p2);


		/// <summary>
		///   <para>Stops playback without resetting the playlist. The player must be prepared again to start loading media from the current position.</para>
		/// </summary>
		/// <java-name>stop</java-name>
		[global::Android.Runtime.Register ("stop", "()V", "GetStopHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		void Stop ();


		/// <summary>
		///   <para>Stops playback and optionally resets the player.</para>
		/// </summary>
		/// <java-name>stop</java-name>
		[global::Android.Runtime.Register ("stop", "(Z)V", "GetStop_ZHandler:Com.Google.Android.Exoplayer2.IPlayerInvoker, fenreVio.ExoPlayer")]
		[global::System.Obsolete (@"deprecated")]
		void Stop (bool p0);

	}

	/// <summary>
	/// The Java type name uses '$' because AudioComponent is nested inside Player. The binding
	/// resolves the peer by this exact string, so writing it with a dot would fail at runtime. The
	/// third argument names the invoker type that wraps Java objects implementing this interface.
	/// </summary>
	[global::Android.Runtime.Register ("com/google/android/exoplayer2/Player$AudioComponent", "", "Com.Google.Android.Exoplayer2.IPlayerAudioComponentInvoker")]
	public interface IPlayerAudioComponent : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
		/// <summary>
		///   <para>Returns the audio attributes for playback.</para>
		/// </summary>
		/// <java-name>getAudioAttributes</java-name>
		global::Com.Google.Android.Exoplayer2.Audio.AudioAttributes AudioAttributes {
		[global::Android.Runtime.Register ("getAudioAttributes", "()Lcom/google/android/exoplayer2/audio/AudioAttributes;", "GetGetAudioAttributesHandler:Com.Google.Android.Exoplayer2.IPlayerAudioComponentInvoker, fenreVio.ExoPlayer")] get; }

		/// <summary>
		///   <para>The audio session identifier, or <c>C.AUDIO_SESSION_ID_UNSET</c> if not set.</para>
		/// </summary>
		/// <java-name>getAudioSessionId</java-name>
		int AudioSessionId {
		// The value may be the unset session-id sentinel rather than a real session id.
		[global::Android.Runtime.Register ("getAudioSessionId", "()I", "GetGetAudioSessionIdHandler:Com.Google.Android.Exoplayer2.IPlayerAudioComponentInvoker, fenreVio.ExoPlayer")] get;
		// The setter's signature "(I)V" passes a raw int, so no check is made that the id is a
		// valid session.
		[global::Android.Runtime.Register ("setAudioSessionId", "(I)V", "GetSetAudioSessionId_IHandler:Com.Google.Android.Exoplayer2.IPlayerAudioComponentInvoker, fenreVio.ExoPlayer")] set; }

		/// <summary>
		///   <para>Whether skipping silences in the audio stream is enabled.</para>
		/// </summary>
		/// <java-name>getSkipSilenceEnabled</java-name>
		bool SkipSilenceEnabled {
		// Each getter and setter pair is registered separately. The setter's connector name ends
		// in _Z to match its boolean parameter in the JNI signature.
		[global::Android.Runtime.Register ("getSkipSilenceEnabled", "()Z", "GetGetSkipSilenceEnabledHandler:Com.Google.Android.Exoplayer2.IPlayerAudioComponentInvoker, fenreVio.ExoPlayer")] get;
		[global::Android.Runtime.Register ("setSkipSilenceEnabled", "(Z)V", "GetSetSkipSilenceEnabled_ZHandler:Com.Google.Android.Exoplayer2.IPlayerAudioComponentInvoker, fenreVio.ExoPlayer")] set; }

		/// <summary>
		///   <para>The audio volume, with 0 being silence and 1 being unity gain (signal unchanged).</para>
		/// </summary>
		/// <java-name>getVolume</java-name>
		float Volume {
		// Zero is silence and 1 leaves the signal unchanged. The float crosses as a Java float
		// ("F") with no range check in the binding.
		[global::Android.Runtime.Register ("getVolume", "()F", "GetGetVolumeHandler:Com.Google.Android.Exoplayer2.IPlayerAudioComponentInvoker, fenreVio.ExoPlayer")] get;
		// Values outside 0 to 1 are passed through to Java unchanged by this binding.
		[global::Android.Runtime.Register ("setVolume", "(F)V", "GetSetVolume_FHandler:Com.Google.Android.Exoplayer2.IPlayerAudioComponentInvoker, fenreVio.ExoPlayer")] set; }

		/// <summary>
		///   <para>Adds an IAudioListener to receive audio events.</para>
		/// </summary>
		/// <java-name>addAudioListener</java-name>
		[global::Android.Runtime.Register ("addAudioListener", "(Lcom/google/android/exoplayer2/audio/AudioListener;)V", "GetAddAudioListener_Lcom_google_android_exoplayer2_audio_AudioListener_Handler:Com.Google.Android.Exoplayer2.IPlayerAudioComponentInvoker, fenreVio.ExoPlayer")]
		void AddAudioListener (global::Com.Google.Android.Exoplayer2.Audio.IAudioListener? p0);


		/// <summary>
		///   <para>Clears any <see cref="Com.Google.Android.Exoplayer2.Audio.AuxEffectInfo" />, resetting the send level to zero. </para>
		/// </summary>
		/// <java-name>clearAuxEffectInfo</java-name>
		[global::Android.Runtime.Register ("clearAuxEffectInfo", "()V", "GetClearAuxEffectInfoHandler:Com.Google.Android.Exoplayer2.IPlayerAudioComponentInvoker, fenreVio.ExoPlayer")]
		void ClearAuxEffectInfo ();


		/// <summary>
		///   <para>Removes an IAudioListener. </para>
		/// </summary>
		/// <java-name>removeAudioListener</java-name>
		[global::Android.Runtime.Register ("removeAudioListener", "(Lcom/google/android/exoplayer2/audio/AudioListener;)V", "GetRemoveAudioListener_Lcom_google_android_exoplayer2_audio_AudioListener_Handler:Com.Google.Android.Exoplayer2.IPlayerAudioComponentInvoker, fenreVio.ExoPlayer")]
		void RemoveAudioListener (global::Com.Google.Android.Exoplayer2.Audio.IAudioListener? p0);


		/// <summary>
		///   <para>Sets the attributes for audio playback and handle audio focus.</para>
		/// </summary>
		/// <java-name>setAudioAttributes</java-name>
		[global::Android.Runtime.Register ("setAudioAttributes", "(Lcom/google/android/exoplayer2/audio/AudioAttributes;Z)V", "GetSetAudioAttributes_Lcom_google_android_exoplayer2_audio_AudioAttributes_ZHandler:Com.Google.Android.Exoplayer2.IPlayerAudioComponentInvoker, fenreVio.ExoPlayer")]
		void SetAudioAttributes (global::Com.Google.Android.Exoplayer2.Audio.AudioAttributes? p0, bool p1);


		/// <summary>
		///   <para>Sets the <see cref="Com.Google.Android.Exoplayer2.Audio.AuxEffectInfo" /> to be passed to any suitable audio processors, if the audio stream supports them. </para>
		/// </summary>
		/// <java-name>setAuxEffectInfo</java-name>
		[global::Android.Runtime.Register ("setAuxEffectInfo", "(Lcom/google/android/exoplayer2/audio/AuxEffectInfo;)V", "GetSetAuxEffectInfo_Lcom_google_android_exoplayer2_audio_AuxEffectInfo_Handler:Com.Google.Android.Exoplayer2.IPlayerAudioComponentInvoker, fenreVio.ExoPlayer")]
		void SetAuxEffectInfo (global::Com.Google.Android.Exoplayer2.Audio.AuxEffectInfo? p0);

	}
}
