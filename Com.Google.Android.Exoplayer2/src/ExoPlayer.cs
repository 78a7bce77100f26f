using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']"
	[global::Android.Runtime.Register ("com/google/android/exoplayer2/ExoPlayer", "", "Com.Google.Android.Exoplayer2.IExoPlayerInvoker")]
	public interface IExoPlayer : global::Com.Google.Android.Exoplayer2.IPlayer, global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
		
		// Metadata.xml XPath field reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/field[@name='DEFAULT_RELEASE_TIMEOUT_MS']"
		[Register ("DEFAULT_RELEASE_TIMEOUT_MS")]
		public const long DefaultReleaseTimeoutMs = (long) 500;

		/// <summary>
		/// Every member below is bound through its Register attribute. The first argument is the
		/// Java method name and the second is its JNI signature. The text after the colon names the
		/// invoker type and the fenreVio.ExoPlayer assembly used to find the connector. These
		/// strings are matched at run time. Renaming the method, the invoker or the assembly still
		/// compiles, but the call fails when Java calls in or the getter is first used. Clock takes
		/// no arguments and returns the bound IClock, which is why its signature reads
		/// "()L...Clock;".
		/// </summary>
		global::Com.Google.Android.Exoplayer2.Util.IClock Clock {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='getClock' and count(parameter)=0]"
			[Register ("getClock", "()Lcom/google/android/exoplayer2/util/Clock;", "GetGetClockHandler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
			get;
		}

		/// <summary>
		/// This one C# property stands for two separate Java methods, getPauseAtEndOfMediaItems and
		/// setPauseAtEndOfMediaItems, and each accessor carries its own Register entry. "()Z"
		/// returns a Java boolean and "(Z)V" takes one and returns void; both map to C# bool.
		/// Dropping either attribute leaves that accessor with no Java method behind it, so a value
		/// set from .NET would no longer read back.
		/// </summary>
		bool PauseAtEndOfMediaItems {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='getPauseAtEndOfMediaItems' and count(parameter)=0]"
			[Register ("getPauseAtEndOfMediaItems", "()Z", "GetGetPauseAtEndOfMediaItemsHandler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
			get;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='setPauseAtEndOfMediaItems' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setPauseAtEndOfMediaItems", "(Z)V", "GetSetPauseAtEndOfMediaItems_ZHandler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
			set;
		}

		/// <summary>
		/// Getter only, since no Java setter is bound. The Looper comes from the native player.
		/// Work posted to a Handler built on it runs on the thread that owns that Looper, not on
		/// the caller's thread, so code that touches UI from there has to marshal back on its own.
		/// </summary>
		global::Android.OS.Looper PlaybackLooper {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='getPlaybackLooper' and count(parameter)=0]"
			[Register ("getPlaybackLooper", "()Landroid/os/Looper;", "GetGetPlaybackLooperHandler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
			get;
		}

		/// <summary>
		/// Unlike Clock and PlaybackLooper, this property is read-write because Java exposes both
		/// getSeekParameters and setSeekParameters with the same type. The SeekParameters
		/// descriptor must stay identical in both signatures for the pair to remain one property.
		/// </summary>
		global::Com.Google.Android.Exoplayer2.SeekParameters SeekParameters {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='getSeekParameters' and count(parameter)=0]"
			[Register ("getSeekParameters", "()Lcom/google/android/exoplayer2/SeekParameters;", "GetGetSeekParametersHandler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
			get;
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='setSeekParameters' and count(parameter)=1 and parameter[1][@type='com.google.android.exoplayer2.SeekParameters']]"
			[Register ("setSeekParameters", "(Lcom/google/android/exoplayer2/SeekParameters;)V", "GetSetSeekParameters_Lcom_google_android_exoplayer2_SeekParameters_Handler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
			set;
		}

		/// <summary>
		/// TrackSelector is a bound class rather than an I-prefixed interface, so its JNI
		/// descriptor names the class path directly. This interface has no setter for it, so the
		/// selector cannot be replaced through IExoPlayer.
		/// </summary>
		global::Com.Google.Android.Exoplayer2.Trackselection.TrackSelector TrackSelector {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='getTrackSelector' and count(parameter)=0]"
			[Register ("getTrackSelector", "()Lcom/google/android/exoplayer2/trackselection/TrackSelector;", "GetGetTrackSelectorHandler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='addMediaSource' and count(parameter)=1 and parameter[1][@type='com.google.android.exoplayer2.source.MediaSource']]"
		[Register ("addMediaSource", "(Lcom/google/android/exoplayer2/source/MediaSource;)V", "GetAddMediaSource_Lcom_google_android_exoplayer2_source_MediaSource_Handler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void AddMediaSource (global::Com.Google.Android.Exoplayer2.Source.IMediaSource p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='addMediaSource' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='com.google.android.exoplayer2.source.MediaSource']]"
		[Register ("addMediaSource", "(ILcom/google/android/exoplayer2/source/MediaSource;)V", "GetAddMediaSource_ILcom_google_android_exoplayer2_source_MediaSource_Handler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void AddMediaSource (int p0, global::Com.Google.Android.Exoplayer2.Source.IMediaSource p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='addMediaSources' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='java.util.List&lt;com.google.android.exoplayer2.source.MediaSource&gt;']]"
		[Register ("addMediaSources", "(ILjava/util/List;)V", "GetAddMediaSources_ILjava_util_List_Handler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void AddMediaSources (int p0, global::System.Collections.Generic.IList<global::Com.Google.Android.Exoplayer2.Source.IMediaSource> p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='addMediaSources' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.google.android.exoplayer2.source.MediaSource&gt;']]"
		[Register ("addMediaSources", "(Ljava/util/List;)V", "GetAddMediaSources_Ljava_util_List_Handler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void AddMediaSources (global::System.Collections.Generic.IList<global::Com.Google.Android.Exoplayer2.Source.IMediaSource> p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='createMessage' and count(parameter)=1 and parameter[1][@type='com.google.android.exoplayer2.PlayerMessage.Target']]"
		[Register ("createMessage", "(Lcom/google/android/exoplayer2/PlayerMessage$Target;)Lcom/google/android/exoplayer2/PlayerMessage;", "GetCreateMessage_Lcom_google_android_exoplayer2_PlayerMessage_Target_Handler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		global::Com.Google.Android.Exoplayer2.PlayerMessage CreateMessage (global::Com.Google.Android.Exoplayer2.PlayerMessage.ITarget p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='experimentalIsSleepingForOffload' and count(parameter)=0]"
		[Register ("experimentalIsSleepingForOffload", "()Z", "GetExperimentalIsSleepingForOffloadHandler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		bool ExperimentalIsSleepingForOffload ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='experimentalSetOffloadSchedulingEnabled' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("experimentalSetOffloadSchedulingEnabled", "(Z)V", "GetExperimentalSetOffloadSchedulingEnabled_ZHandler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void ExperimentalSetOffloadSchedulingEnabled (bool p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='prepare' and count(parameter)=1 and parameter[1][@type='com.google.android.exoplayer2.source.MediaSource']]"
		[Obsolete ("deprecated")]
		[Register ("prepare", "(Lcom/google/android/exoplayer2/source/MediaSource;)V", "GetPrepare_Lcom_google_android_exoplayer2_source_MediaSource_Handler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void Prepare (global::Com.Google.Android.Exoplayer2.Source.IMediaSource p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='prepare' and count(parameter)=3 and parameter[1][@type='com.google.android.exoplayer2.source.MediaSource'] and parameter[2][@type='boolean'] and parameter[3][@type='boolean']]"
		[Obsolete ("deprecated")]
		[Register ("prepare", "(Lcom/google/android/exoplayer2/source/MediaSource;ZZ)V", "GetPrepare_Lcom_google_android_exoplayer2_source_MediaSource_ZZHandler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void Prepare (global::Com.Google.Android.Exoplayer2.Source.IMediaSource p0, bool p1, bool p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='retry' and count(parameter)=0]"
		[Obsolete ("deprecated")]
		[Register ("retry", "()V", "GetRetryHandler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void Retry ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='setForegroundMode' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("setForegroundMode", "(Z)V", "GetSetForegroundMode_ZHandler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void SetForegroundMode (bool p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='setMediaSource' and count(parameter)=1 and parameter[1][@type='com.google.android.exoplayer2.source.MediaSource']]"
		[Register ("setMediaSource", "(Lcom/google/android/exoplayer2/source/MediaSource;)V", "GetSetMediaSource_Lcom_google_android_exoplayer2_source_MediaSource_Handler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void SetMediaSource (global::Com.Google.Android.Exoplayer2.Source.IMediaSource p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='setMediaSource' and count(parameter)=2 and parameter[1][@type='com.google.android.exoplayer2.source.MediaSource'] and parameter[2][@type='boolean']]"
		[Register ("setMediaSource", "(Lcom/google/android/exoplayer2/source/MediaSource;Z)V", "GetSetMediaSource_Lcom_google_android_exoplayer2_source_MediaSource_ZHandler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void SetMediaSource (global::Com.Google.Android.Exoplayer2.Source.IMediaSource p0, bool p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='setMediaSource' and count(parameter)=2 and parameter[1][@type='com.google.android.exoplayer2.source.MediaSource'] and parameter[2][@type='long']]"
		[Register ("setMediaSource", "(Lcom/google/android/exoplayer2/source/MediaSource;J)V", "GetSetMediaSource_Lcom_google_android_exoplayer2_source_MediaSource_JHandler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void SetMediaSource (global::Com.Google.Android.Exoplayer2.Source.IMediaSource p0, long p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='setMediaSources' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;com.google.android.exoplayer2.source.MediaSource&gt;']]"
		[Register ("setMediaSources", "(Ljava/util/List;)V", "GetSetMediaSources_Ljava_util_List_Handler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void SetMediaSources (global::System.Collections.Generic.IList<global::Com.Google.Android.Exoplayer2.Source.IMediaSource> p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='setMediaSources' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;com.google.android.exoplayer2.source.MediaSource&gt;'] and parameter[2][@type='boolean']]"
		[Register ("setMediaSources", "(Ljava/util/List;Z)V", "GetSetMediaSources_Ljava_util_List_ZHandler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void SetMediaSources (global::System.Collections.Generic.IList<global::Com.Google.Android.Exoplayer2.Source.IMediaSource> p0, bool p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='setMediaSources' and count(parameter)=3 and parameter[1][@type='java.util.List&lt;com.google.android.exoplayer2.source.MediaSource&gt;'] and parameter[2][@type='int'] and parameter[3][@type='long']]"
		[Register ("setMediaSources", "(Ljava/util/List;IJ)V", "GetSetMediaSources_Ljava_util_List_IJHandler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void SetMediaSources (global::System.Collections.Generic.IList<global::Com.Google.Android.Exoplayer2.Source.IMediaSource> p0, int p1, long p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ExoPlayer']/method[@name='setShuffleOrder' and count(parameter)=1 and parameter[1][@type='com.google.android.exoplayer2.source.ShuffleOrder']]"
		[Register ("setShuffleOrder", "(Lcom/google/android/exoplayer2/source/ShuffleOrder;)V", "GetSetShuffleOrder_Lcom_google_android_exoplayer2_source_ShuffleOrder_Handler:Com.Google.Android.Exoplayer2.IExoPlayerInvoker, fenreVio.ExoPlayer")]
		void SetShuffleOrder (global::Com.Google.Android.Exoplayer2.Source.IShuffleOrder p0);

	}
}
