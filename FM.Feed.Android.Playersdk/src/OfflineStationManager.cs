/*
 * Exposes the Java class OfflineStationManager to managed code as a sealed peer with no public
 * constructor, so instances come only from existing Java handles. Its properties and methods
 * forward through the shared _members JNI lookup to the Java members with matching names, invoked
 * nonvirtually. Returned objects are wrapped as peers that take over the local reference. List
 * arguments and results cross the boundary as java.util.List handles handled by JavaList. The
 * download listener is kept reachable for the whole call that passes it to Java.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk {
	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineStationManager']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/OfflineStationManager", DoNotGenerateAcw=true)]
	public sealed class OfflineStationManager : global::Java.Lang.Object {
		/// <summary>
		/// Binding state shared by all instances: the JNI class for OfflineStationManager and the
		/// lookup of its instance methods.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/OfflineStationManager", typeof (OfflineStationManager));

		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The only constructor wraps a Java reference, and transfer decides whether this peer owns
		/// it.
		/// </summary>
		internal OfflineStationManager (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		public unsafe global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.AudioFile> AudioFilesAvailable {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineStationManager']/method[@name='getAudioFilesAvailable' and count(parameter)=0]"
			[Register ("getAudioFilesAvailable", "()Ljava/util/List;", "")]
			get {
				// JavaList<AudioFile> wraps the returned Java List and takes over its local
				// reference.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("getAudioFilesAvailable.()Ljava/util/List;", this, null);
				return global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.AudioFile>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public unsafe bool IsStationAvailableOffline {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineStationManager']/method[@name='isStationAvailableOffline' and count(parameter)=0]"
			[Register ("isStationAvailableOffline", "()Z", "")]
			get {
				// Queried from Java on every read. No value is cached here.
				return _members.InstanceMethods.InvokeNonvirtualBooleanMethod ("isStationAvailableOffline.()Z", this, null);
			}
		}

		public unsafe global::FM.Feed.Android.Playersdk.Models.Play NextPlay {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineStationManager']/method[@name='getNextPlay' and count(parameter)=0]"
			[Register ("getNextPlay", "()Lfm/feed/android/playersdk/models/Play;", "")]
			get {
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("getNextPlay.()Lfm/feed/android/playersdk/models/Play;", this, null);
				// Wraps the returned Play and takes over the local reference. Null from Java gives
				// null.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		public unsafe global::FM.Feed.Android.Playersdk.Models.Station Station {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineStationManager']/method[@name='getStation' and count(parameter)=0]"
			[Register ("getStation", "()Lfm/feed/android/playersdk/models/Station;", "")]
			get {
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod ("getStation.()Lfm/feed/android/playersdk/models/Station;", this, null);
				// Same pattern as NextPlay, for the Station returned by getStation.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Station> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineStationManager']/method[@name='deleteConfig' and count(parameter)=0]"
		[Register ("deleteConfig", "()V", "")]
		public unsafe void DeleteConfig ()
		{
			// Takes no arguments, so null is passed in place of an argument array.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("deleteConfig.()V", this, null);
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineStationManager']/method[@name='deleteFilesForAudioItems' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;fm.feed.android.playersdk.models.AudioFile&gt;']]"
		[Register ("deleteFilesForAudioItems", "(Ljava/util/List;)V", "")]
		public unsafe void DeleteFilesForAudioItems (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.AudioFile> audioFiles)
		{
			// The managed list is turned into a Java List local reference before the call, because
			// the JNI method accepts only a Java object.
			IntPtr native_audioFiles = global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.AudioFile>.ToLocalJniHandle (audioFiles);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_audioFiles);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("deleteFilesForAudioItems.(Ljava/util/List;)V", this, __args);
			} finally {
				// Releasing the local reference in finally keeps it from staying in the JNI local
				// reference table, even when the Java call throws.
				JNIEnv.DeleteLocalRef (native_audioFiles);
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineStationManager']/method[@name='downloadStation' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.StationDownloadListener']]"
		[Register ("downloadStation", "(Lfm/feed/android/playersdk/StationDownloadListener;)V", "")]
		public unsafe void DownloadStation (global::FM.Feed.Android.Playersdk.IStationDownloadListener stationDownloadListener)
		{
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				// A null listener is sent as a Java null. Otherwise the listener must be
				// Java-backed, since it is cast to Java.Lang.Object for its handle.
				__args [0] = new JniArgumentValue (stationDownloadListener == null ? IntPtr.Zero : ((global::Java.Lang.Object) stationDownloadListener).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod ("downloadStation.(Lfm/feed/android/playersdk/StationDownloadListener;)V", this, __args);
			} finally {
				// GC.KeepAlive keeps the managed listener reachable until the Java call has
				// returned, so its peer is not collected while Java still uses the handle taken
				// from it.
				global::System.GC.KeepAlive (stationDownloadListener);
			}
		}


		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineStationManager']/method[@name='shuffleStation' and count(parameter)=0]"
		[Register ("shuffleStation", "()V", "")]
		public unsafe void ShuffleStation ()
		{
			// Forwards shuffleStation with no arguments. Any reordering happens on the Java side.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod ("shuffleStation.()V", this, null);
		}

		// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineStationManager.Companion']"
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/OfflineStationManager$Companion", DoNotGenerateAcw=true)]
		public sealed class Companion : global::Java.Lang.Object {
			/// <summary>
			/// Companion uses its own _members for the nested class
			/// OfflineStationManager$Companion, so its class_ref and threshold members refer to
			/// that class.
			/// </summary>
			internal static new readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/OfflineStationManager$Companion", typeof (Companion));

			internal static new IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override IntPtr ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Like the outer class, Companion can only be wrapped around an existing Java
			/// reference.
			/// </summary>
			internal Companion (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		}

	}
}
