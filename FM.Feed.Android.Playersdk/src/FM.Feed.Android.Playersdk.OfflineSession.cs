/*
 * Wraps the Java class fm/feed/android/playersdk/OfflineSession so C# code can create it and call
 * it through JNI. Each wrapper member builds a "name.signature" key and converts its managed
 * arguments to JNI values. It then calls the Java method nonvirtually through the static _members
 * table, which caches the class and method IDs, and wraps any returned reference as a managed
 * object. Listener callbacks go the other way. IOfflineEventListenerInvoker lets C# call a Java
 * listener. IOfflineEventListenerImplementor is a Java-visible object whose callbacks raise C#
 * EventHandler fields. A session must finish construction before any instance member runs, because
 * every call targets its Handle.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk {
    /// <summary>
    /// Maps this type to the existing Java class. DoNotGenerateAcw means no Java callable wrapper
    /// is emitted for it, so Java only ever sees its own class.
    /// </summary>
    [global::Android.Runtime.Register ("fm/feed/android/playersdk/OfflineSession", DoNotGenerateAcw=true)]
    public sealed class OfflineSession : global::Java.Lang.Object {
		/// <summary>
		/// JNI class handle resolved once through _members and shared by every instance.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// JniPeerMembers, ThresholdClass and ThresholdType all point the base Java.Lang.Object at
		/// the same shared _members data, so lookups resolve against this exact Java class.
		/// </summary>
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
		/// Static, so the class lookup and the cache of method IDs are shared by all instances.
		/// InstanceMethods is keyed by strings such as "canSkip.()Z", and each key is resolved only
		/// on its first use.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/OfflineSession", typeof (OfflineSession));

		/// <summary>
		/// Wraps a Java reference that already exists. The transfer value says whether this wrapper
		/// takes ownership of that reference (TransferLocalRef, TransferGlobalRef) or leaves it
		/// with the caller (DoNotTransfer).
		/// </summary>
		internal OfflineSession (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/constructor[@name='OfflineSession' and count(parameter)=2 and parameter[1][@type='android.content.Context'] and parameter[2][@type='fm.feed.android.playersdk.OfflineSession.OfflineEventListener']]"
		[Register (".ctor", "(Landroid/content/Context;Lfm/feed/android/playersdk/OfflineSession$OfflineEventListener;)V", "")]
		public unsafe OfflineSession (global::Android.Content.Context context, OfflineSession.IOfflineEventListener eventListener) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means a Java peer is already attached to this managed object.
			// Creating a second Java instance here would replace it, so the constructor returns
			// early.
			if (Handle != IntPtr.Zero)
				return;

			// Two slots, one for each reference parameter in the constructor signature. The stack
			// buffer is valid only for the duration of this constructor.
			JniArgumentValue* __args = stackalloc JniArgumentValue [2];
			// A null argument becomes IntPtr.Zero, which Java receives as null. The cast throws
			// InvalidCastException if a non-null argument is not a Java.Lang.Object.
			__args [0] = new JniArgumentValue (context == null ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
			// The listener is passed as its own Java handle, so a managed listener must derive
			// from Java.Lang.Object, or this cast throws before any Java object is created.
			__args [1] = new JniArgumentValue (eventListener == null ? IntPtr.Zero : ((global::Java.Lang.Object) eventListener).Handle);
			// StartCreateInstance allocates the Java object without running a constructor. The
			// signature string selects the two-argument Context/listener overload.
			var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Lfm/feed/android/playersdk/OfflineSession$OfflineEventListener;)V", this.GetType (), __args);
			// Attaches the new reference to this wrapper before the Java constructor runs, so any
			// callback the constructor makes into managed code finds this peer. TransferLocalRef
			// hands ownership of the local reference to the wrapper.
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			// Runs the matching Java constructor on the allocated object with the same arguments.
			// Without this step the Java object would stay unconstructed.
			_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Lfm/feed/android/playersdk/OfflineSession$OfflineEventListener;)V", this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='getActiveStation' and count(parameter)=0]"
		public unsafe global::FM.Feed.Android.Playersdk.Models.Station ActiveStation {
			[Register ("getActiveStation", "()Lfm/feed/android/playersdk/models/Station;", "")]
			get {
				// The key is the Java method name plus its JNI signature, which here takes no
				// arguments and returns a Station.
				const string __id = "getActiveStation.()Lfm/feed/android/playersdk/models/Station;";
				try {
					// Passing null for the arguments means the Java method takes none.
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					// GetObject consumes the returned local reference. A Java null becomes null,
					// and a Java object that already has a managed peer comes back as that same
					// peer.
					return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Station> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='getAvailableStationList' and count(parameter)=0]"
		public unsafe global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> AvailableStationList {
			[Register ("getAvailableStationList", "()Ljava/util/List;", "")]
			get {
				// Key for a no-argument Java method returning java.util.List. The element type
				// Station is applied only on the managed side.
				const string __id = "getAvailableStationList.()Ljava/util/List;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					// FromJniHandle wraps the returned java.util.List as IList<Station> and takes
					// ownership of the local reference.
					return global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.Station>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='getCurrentItem' and count(parameter)=0]"
		public unsafe global::FM.Feed.Android.Playersdk.Models.Play CurrentItem {
			[Register ("getCurrentItem", "()Lfm/feed/android/playersdk/models/Play;", "")]
			get {
				// Same pattern as ActiveStation, but the Java method returns a Play.
				const string __id = "getCurrentItem.()Lfm/feed/android/playersdk/models/Play;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='getNextItem' and count(parameter)=0]"
		public unsafe global::FM.Feed.Android.Playersdk.Models.Play NextItem {
			[Register ("getNextItem", "()Lfm/feed/android/playersdk/models/Play;", "")]
			get {
				// A separate Java getter from getCurrentItem with the same Play return type. The
				// two are looked up under different cache keys.
				const string __id = "getNextItem.()Lfm/feed/android/playersdk/models/Play;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='getStationList' and count(parameter)=0]"
		public unsafe global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> StationList {
			[Register ("getStationList", "()Ljava/util/List;", "")]
			get {
				// A different Java method from getAvailableStationList, even though both return
				// List<Station>. Each has its own key in the cache.
				const string __id = "getStationList.()Ljava/util/List;";
				try {
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					return global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.Station>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='addOfflineStation' and count(parameter)=2 and parameter[1][@type='fm.feed.android.playersdk.models.Station'] and parameter[2][@type='fm.feed.android.playersdk.StationDownloadListener']]"
		[Register ("addOfflineStation", "(Lfm/feed/android/playersdk/models/Station;Lfm/feed/android/playersdk/StationDownloadListener;)V", "")]
		public unsafe void AddOfflineStation (global::FM.Feed.Android.Playersdk.Models.Station station, global::FM.Feed.Android.Playersdk.IStationDownloadListener listener)
		{
			// Both arguments are references. A null station or listener reaches Java as null, and
			// a listener that is not a Java.Lang.Object makes the cast below throw
			// InvalidCastException before the call.
			const string __id = "addOfflineStation.(Lfm/feed/android/playersdk/models/Station;Lfm/feed/android/playersdk/StationDownloadListener;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (station == null ? IntPtr.Zero : ((global::Java.Lang.Object) station).Handle);
				__args [1] = new JniArgumentValue (listener == null ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				// A void Java method, so nothing is returned or wrapped.
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='appendLogEntry' and count(parameter)=1 and parameter[1][@type='org.json.JSONObject']]"
		[Register ("appendLogEntry", "(Lorg/json/JSONObject;)V", "")]
		public unsafe void AppendLogEntry (global::Org.Json.JSONObject entry)
		{
			// The JSONObject is passed as its existing handle, so the same Java object is handed
			// over with no conversion.
			const string __id = "appendLogEntry.(Lorg/json/JSONObject;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (entry == null ? IntPtr.Zero : ((global::Java.Lang.Object) entry).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='calculateOfflineStorageUsed' and count(parameter)=0]"
		[Register ("calculateOfflineStorageUsed", "()J", "")]
		public unsafe long CalculateOfflineStorageUsed ()
		{
			// "J" in the signature is a Java long, read by InvokeNonvirtualInt64Method and
			// returned unchanged as a C# long. No unit conversion happens here.
			const string __id = "calculateOfflineStorageUsed.()J";
			try {
				var __rm = _members.InstanceMethods.InvokeNonvirtualInt64Method (__id, this, null);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='canSkip' and count(parameter)=0]"
		[Register ("canSkip", "()Z", "")]
		public unsafe bool CanSkip ()
		{
			// "Z" is a Java boolean, mapped straight to bool.
			const string __id = "canSkip.()Z";
			try {
				var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='copyAndResetLogs' and count(parameter)=0]"
		[Register ("copyAndResetLogs", "()Lorg/json/JSONArray;", "")]
		public unsafe global::Org.Json.JSONArray CopyAndResetLogs ()
		{
			// Returns the Java JSONArray wrapped as a managed JSONArray. A Java null becomes null.
			const string __id = "copyAndResetLogs.()Lorg/json/JSONArray;";
			try {
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Org.Json.JSONArray> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='deleteAllStations' and count(parameter)=0]"
		[Register ("deleteAllStations", "()V", "")]
		public unsafe void DeleteAllStations ()
		{
			// A no-argument void call, so the arguments pointer is null.
			const string __id = "deleteAllStations.()V";
			try {
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='deleteLocalStationWithName' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("deleteLocalStationWithName", "(Ljava/lang/String;)V", "")]
		public unsafe void DeleteLocalStationWithName (string name)
		{
			const string __id = "deleteLocalStationWithName.(Ljava/lang/String;)V";
			// NewString makes a Java string and returns a local reference to it. This reference is
			// owned here, unlike wrapper handles, so it must be released explicitly.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				// The finally block runs even if the Java call throws. Local references stay valid
				// until control returns to Java, so repeated calls from a managed thread would
				// otherwise accumulate them.
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='getAudioItemsForLocalStationWithName' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("getAudioItemsForLocalStationWithName", "(Ljava/lang/String;)Ljava/util/List;", "")]
		public unsafe global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.AudioFile> GetAudioItemsForLocalStationWithName (string name)
		{
			const string __id = "getAudioItemsForLocalStationWithName.(Ljava/lang/String;)Ljava/util/List;";
			// The name is converted and released in the same way as in DeleteLocalStationWithName.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				// Wraps the returned Java list as IList<AudioFile> before the finally block frees
				// the argument string. The result does not depend on that string reference.
				return global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.AudioFile>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='isStationAvailableWithName' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("isStationAvailableWithName", "(Ljava/lang/String;)Z", "")]
		public unsafe bool IsStationAvailableWithName (string name)
		{
			const string __id = "isStationAvailableWithName.(Ljava/lang/String;)Z";
			// Same string handling as the other name-based calls. The Java boolean result is
			// returned directly.
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='logEvent' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("logEvent", "(Ljava/lang/String;Ljava/lang/String;)V", "")]
		public unsafe void LogEvent (string e, string parms)
		{
			const string __id = "logEvent.(Ljava/lang/String;Ljava/lang/String;)V";
			// Both strings are converted before the call, because the two-argument signature needs
			// them as adjacent JniArgumentValue slots.
			IntPtr native_e = JNIEnv.NewString (e);
			IntPtr native_parms = JNIEnv.NewString (parms);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_e);
				__args [1] = new JniArgumentValue (native_parms);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				// Each of the two local references is deleted separately, so neither outlives the
				// call.
				JNIEnv.DeleteLocalRef (native_e);
				JNIEnv.DeleteLocalRef (native_parms);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='playStarted' and count(parameter)=0]"
		[Register ("playStarted", "()V", "")]
		public unsafe void PlayStarted ()
		{
			// A no-argument void call into the Java session.
			const string __id = "playStarted.()V";
			try {
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='prependLogs' and count(parameter)=1 and parameter[1][@type='org.json.JSONArray']]"
		[Register ("prependLogs", "(Lorg/json/JSONArray;)V", "")]
		public unsafe void PrependLogs (global::Org.Json.JSONArray entries)
		{
			// The JSONArray is passed as its handle with no copying on the managed side.
			const string __id = "prependLogs.(Lorg/json/JSONArray;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (entries == null ? IntPtr.Zero : ((global::Java.Lang.Object) entries).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='rejectItem' and count(parameter)=2 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile'] and parameter[2][@type='java.lang.String']]"
		[Register ("rejectItem", "(Lfm/feed/android/playersdk/models/AudioFile;Ljava/lang/String;)V", "")]
		public unsafe void RejectItem (global::FM.Feed.Android.Playersdk.Models.AudioFile file, string reason)
		{
			const string __id = "rejectItem.(Lfm/feed/android/playersdk/models/AudioFile;Ljava/lang/String;)V";
			// Only the reason string needs cleanup. The AudioFile handle belongs to its own
			// wrapper.
			IntPtr native_reason = JNIEnv.NewString (reason);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [2];
				// A null file reaches Java as null. The same null-to-IntPtr.Zero mapping is used
				// by the like, dislike and unlike calls below.
				__args [0] = new JniArgumentValue (file == null ? IntPtr.Zero : ((global::Java.Lang.Object) file).Handle);
				__args [1] = new JniArgumentValue (native_reason);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_reason);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='requestDislikeForItem' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile']]"
		[Register ("requestDislikeForItem", "(Lfm/feed/android/playersdk/models/AudioFile;)V", "")]
		public unsafe void RequestDislikeForItem (global::FM.Feed.Android.Playersdk.Models.AudioFile file)
		{
			// Identical argument handling to RequestLikeForItem. Only the Java method key differs.
			const string __id = "requestDislikeForItem.(Lfm/feed/android/playersdk/models/AudioFile;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (file == null ? IntPtr.Zero : ((global::Java.Lang.Object) file).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='requestLikeForItem' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile']]"
		[Register ("requestLikeForItem", "(Lfm/feed/android/playersdk/models/AudioFile;)V", "")]
		public unsafe void RequestLikeForItem (global::FM.Feed.Android.Playersdk.Models.AudioFile file)
		{
			// Passes the AudioFile handle to requestLikeForItem.
			const string __id = "requestLikeForItem.(Lfm/feed/android/playersdk/models/AudioFile;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (file == null ? IntPtr.Zero : ((global::Java.Lang.Object) file).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='requestNextItem' and count(parameter)=0]"
		[Register ("requestNextItem", "()V", "")]
		public unsafe void RequestNextItem ()
		{
			// A no-argument void call.
			const string __id = "requestNextItem.()V";
			try {
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='requestSkip' and count(parameter)=1 and parameter[1][@type='float']]"
		[Register ("requestSkip", "(F)Z", "")]
		public unsafe bool RequestSkip (float time)
		{
			// "F" in the signature is a 32-bit float. For example, 12.5f is passed as 12.5
			// unchanged, and the Java boolean result is returned as bool.
			const string __id = "requestSkip.(F)Z";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (time);
				var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='requestUnlikeForItem' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile']]"
		[Register ("requestUnlikeForItem", "(Lfm/feed/android/playersdk/models/AudioFile;)V", "")]
		public unsafe void RequestUnlikeForItem (global::FM.Feed.Android.Playersdk.Models.AudioFile file)
		{
			// Same shape as RequestLikeForItem, aimed at requestUnlikeForItem.
			const string __id = "requestUnlikeForItem.(Lfm/feed/android/playersdk/models/AudioFile;)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (file == null ? IntPtr.Zero : ((global::Java.Lang.Object) file).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='reset' and count(parameter)=0]"
		[Register ("reset", "()V", "")]
		public unsafe void Reset ()
		{
			// A no-argument void call.
			const string __id = "reset.()V";
			try {
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='setActiveStationByName' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setActiveStationByName", "(Ljava/lang/String;)V", "")]
		public unsafe void SetActiveStationByName (string name)
		{
			// The name string is created and released around the call, as in the other name-based
			// methods.
			const string __id = "setActiveStationByName.(Ljava/lang/String;)V";
			IntPtr native_name = JNIEnv.NewString (name);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_name);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_name);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='updatePlayCompleted' and count(parameter)=0]"
		[Register ("updatePlayCompleted", "()V", "")]
		public unsafe void UpdatePlayCompleted ()
		{
			// A no-argument void call.
			const string __id = "updatePlayCompleted.()V";
			try {
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
			} finally {
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession']/method[@name='updatePlayTime' and count(parameter)=1 and parameter[1][@type='float']]"
		[Register ("updatePlayTime", "(F)V", "")]
		public unsafe void UpdatePlayTime (float time)
		{
			// The float time is passed by value through the "F" slot.
			const string __id = "updatePlayTime.(F)V";
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (time);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
			}
		}

		/// <summary>
		/// Wraps the Java nested class OfflineSession$Companion. It exposes no members beyond the
		/// peer plumbing.
		/// </summary>
		[Register ("fm/feed/android/playersdk/OfflineSession$Companion", DoNotGenerateAcw=true)]
		public sealed class Companion : global::Java.Lang.Object {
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
			/// This peer table is separate from the outer class's table because it names the
			/// Companion Java class.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/OfflineSession$Companion", typeof (Companion));

			/// <summary>
			/// The only constructor, so a Companion can be obtained only by wrapping an existing
			/// Java reference.
			/// </summary>
			internal Companion (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

		}
		/// <summary>
		/// The third argument names the invoker type the runtime uses to present a Java listener
		/// object as IOfflineEventListener. Each method's connector string names the static
		/// GetXHandler method that provides its native callback delegate.
		/// </summary>
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/OfflineSession$OfflineEventListener", "", "FM.Feed.Android.Playersdk.OfflineSession/IOfflineEventListenerInvoker")]
		public interface IOfflineEventListener : IJavaObject, IJavaPeerable {

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession.OfflineEventListener']/method[@name='activeStationDidChange' and count(parameter)=0]"
			[Register ("activeStationDidChange", "()V", "GetActiveStationDidChangeHandler:FM.Feed.Android.Playersdk.OfflineSession/IOfflineEventListenerInvoker, fenreVio.Feed.FM.Android")]
			void ActiveStationDidChange ();

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession.OfflineEventListener']/method[@name='currentItemDidChange' and count(parameter)=0]"
			[Register ("currentItemDidChange", "()V", "GetCurrentItemDidChangeHandler:FM.Feed.Android.Playersdk.OfflineSession/IOfflineEventListenerInvoker, fenreVio.Feed.FM.Android")]
			void CurrentItemDidChange ();

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession.OfflineEventListener']/method[@name='nextItemAvailable' and count(parameter)=0]"
			[Register ("nextItemAvailable", "()V", "GetNextItemAvailableHandler:FM.Feed.Android.Playersdk.OfflineSession/IOfflineEventListenerInvoker, fenreVio.Feed.FM.Android")]
			void NextItemAvailable ();

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='OfflineSession.OfflineEventListener']/method[@name='noMoreMusic' and count(parameter)=0]"
			[Register ("noMoreMusic", "()V", "GetNoMoreMusicHandler:FM.Feed.Android.Playersdk.OfflineSession/IOfflineEventListenerInvoker, fenreVio.Feed.FM.Android")]
			void NoMoreMusic ();
		}

		/// <summary>
		/// Lets C# call a Java object that implements the listener, turning each interface call
		/// into a JNI call on that object.
		/// </summary>
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/OfflineSession$OfflineEventListener", DoNotGenerateAcw=true)]
		internal class IOfflineEventListenerInvoker : global::Java.Lang.Object, IOfflineEventListener {

			/// <summary>
			/// A global reference to the runtime class of the wrapped Java object, not to the
			/// interface. Method IDs are looked up on it, and Dispose releases it.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns the existing managed peer for the handle if there is one, otherwise a
			/// wrapper.
			/// </summary>
			public static IOfflineEventListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IOfflineEventListener> (handle, transfer);
			}

			/// <summary>
			/// Called before the base constructor, so a wrong handle is rejected before any wrapper
			/// is built.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				// Throws InvalidCastException, naming the actual Java class, if the object does
				// not implement the Java interface.
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
					                                JNIEnv.GetClassNameFromInstance (handle), "fm.feed.android.playersdk.OfflineSession.OfflineEventListener"));
				return handle;
			}
			/// <summary>
			/// Frees the global class reference once per invoker. Zeroing it afterwards means a
			/// second Dispose skips the delete.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Validate runs inside the base call, so Handle is known to be a listener instance by
			/// the time the body runs.
			/// </summary>
			public IOfflineEventListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference that dies when the native frame
				// returns. It is promoted to a global reference for long-term use, and the local
				// one is deleted at once.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Cached delegate that Java's activeStationDidChange is bound to for managed
			/// implementations.
			/// </summary>
			static Delegate cb_activeStationDidChange;
#pragma warning disable 0169
			/// <summary>
			/// Creates the delegate on first request and reuses it afterwards.
			/// JNINativeWrapper.CreateDelegate wraps it so managed exceptions are handled at the
			/// JNI boundary.
			/// </summary>
			static Delegate GetActiveStationDidChangeHandler ()
			{
				if (cb_activeStationDidChange == null)
					cb_activeStationDidChange = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ActiveStationDidChange);
				return cb_activeStationDidChange;
			}

			/// <summary>
			/// Entry point from Java, given the JNIEnv pointer and the Java this.
			/// </summary>
			static void n_ActiveStationDidChange (IntPtr jnienv, IntPtr native__this)
			{
				// DoNotTransfer is used because the reference belongs to the Java caller's frame.
				// The managed peer is found and its ActiveStationDidChange is invoked.
				global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.OfflineSession.IOfflineEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).ActiveStationDidChange ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-instance method ID, zero until the first call looks it up.
			/// </summary>
			IntPtr id_activeStationDidChange;
			public void ActiveStationDidChange ()
			{
				// Looks up the method on the object's runtime class once and caches it, so later
				// calls skip GetMethodID.
				if (id_activeStationDidChange == IntPtr.Zero)
					id_activeStationDidChange = JNIEnv.GetMethodID (class_ref, "activeStationDidChange", "()V");
				// A plain virtual call, so the Java object's own implementation runs.
				JNIEnv.CallVoidMethod  (Handle, id_activeStationDidChange);
			}

			/// <summary>
			/// Cached delegate for currentItemDidChange, set up the same way as
			/// cb_activeStationDidChange.
			/// </summary>
			static Delegate cb_currentItemDidChange;
#pragma warning disable 0169
			/// <summary>
			/// Lazily creates and caches the wrapped delegate for currentItemDidChange.
			/// </summary>
			static Delegate GetCurrentItemDidChangeHandler ()
			{
				if (cb_currentItemDidChange == null)
					cb_currentItemDidChange = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_CurrentItemDidChange);
				return cb_currentItemDidChange;
			}

			/// <summary>
			/// Java-to-managed entry that forwards to the peer's CurrentItemDidChange.
			/// </summary>
			static void n_CurrentItemDidChange (IntPtr jnienv, IntPtr native__this)
			{
				global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.OfflineSession.IOfflineEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).CurrentItemDidChange ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached method ID for currentItemDidChange on this object's class.
			/// </summary>
			IntPtr id_currentItemDidChange;
			public void CurrentItemDidChange ()
			{
				// Resolves the method ID on first use and caches it.
				if (id_currentItemDidChange == IntPtr.Zero)
					id_currentItemDidChange = JNIEnv.GetMethodID (class_ref, "currentItemDidChange", "()V");
				JNIEnv.CallVoidMethod  (Handle, id_currentItemDidChange);
			}

			/// <summary>
			/// Cached delegate for nextItemAvailable.
			/// </summary>
			static Delegate cb_nextItemAvailable;
#pragma warning disable 0169
			/// <summary>
			/// Lazily creates and caches the wrapped delegate for nextItemAvailable.
			/// </summary>
			static Delegate GetNextItemAvailableHandler ()
			{
				if (cb_nextItemAvailable == null)
					cb_nextItemAvailable = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_NextItemAvailable);
				return cb_nextItemAvailable;
			}

			/// <summary>
			/// Java-to-managed entry that forwards to the peer's NextItemAvailable.
			/// </summary>
			static void n_NextItemAvailable (IntPtr jnienv, IntPtr native__this)
			{
				global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.OfflineSession.IOfflineEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).NextItemAvailable ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached method ID for nextItemAvailable.
			/// </summary>
			IntPtr id_nextItemAvailable;
			public void NextItemAvailable ()
			{
				// Resolves the method ID on first use and caches it.
				if (id_nextItemAvailable == IntPtr.Zero)
					id_nextItemAvailable = JNIEnv.GetMethodID (class_ref, "nextItemAvailable", "()V");
				JNIEnv.CallVoidMethod  (Handle, id_nextItemAvailable);
			}

			/// <summary>
			/// Cached delegate for noMoreMusic.
			/// </summary>
			static Delegate cb_noMoreMusic;
#pragma warning disable 0169
			/// <summary>
			/// Lazily creates and caches the wrapped delegate for noMoreMusic.
			/// </summary>
			static Delegate GetNoMoreMusicHandler ()
			{
				if (cb_noMoreMusic == null)
					cb_noMoreMusic = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_NoMoreMusic);
				return cb_noMoreMusic;
			}

			/// <summary>
			/// Java-to-managed entry that forwards to the peer's NoMoreMusic.
			/// </summary>
			static void n_NoMoreMusic (IntPtr jnienv, IntPtr native__this)
			{
				global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.OfflineSession.IOfflineEventListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer).NoMoreMusic ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Cached method ID for noMoreMusic.
			/// </summary>
			IntPtr id_noMoreMusic;
			public void NoMoreMusic ()
			{
				// Resolves the method ID on first use and caches it.
				if (id_noMoreMusic == IntPtr.Zero)
					id_noMoreMusic = JNIEnv.GetMethodID (class_ref, "noMoreMusic", "()V");
				JNIEnv.CallVoidMethod  (Handle, id_noMoreMusic);
			}

			/// <summary>
			/// The interface class itself, used by Validate for the instance check. This differs
			/// from the per-object class_ref.
			/// </summary>
			static IntPtr java_class_ref {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			/// <summary>
			/// Returns the object's runtime class rather than the interface, matching where the
			/// method IDs were resolved.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Peer table for the Java interface, shared by all invoker instances.
			/// </summary>
			internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/OfflineSession$OfflineEventListener", typeof (IOfflineEventListenerInvoker));
		}

		/// <summary>
		/// The runtime maps this type to a Java class under the mono/ package. Each Java callback
		/// reaches one of the methods below, which raise the matching EventHandler field.
		/// </summary>
		[global::Android.Runtime.Register ("mono/fm/feed/android/playersdk/OfflineSession_OfflineEventListenerImplementor")]
		sealed class IOfflineEventListenerImplementor : global::Java.Lang.Object, IOfflineEventListener {
			/// <summary>
			/// The object passed as the sender argument to every raised event.
			/// </summary>
			object sender;

			/// <summary>
			/// Creates the Java side through its no-argument constructor and takes ownership of the
			/// returned local reference.
			/// </summary>
			public IOfflineEventListenerImplementor (object sender) : base(
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/fm/feed/android/playersdk/OfflineSession_OfflineEventListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef) { 
				// Completes construction of the Java object before sender is stored.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V");
				this.sender = sender;
			}

			/// <summary>
			/// Raises ActiveStationDidChangeHandler with sender and a new EventArgs.
			/// </summary>
			public void ActiveStationDidChange ()
			{
				// Copying the field to a local first means a handler removed between the null
				// check and the call cannot cause a null invocation.
				var __h = ActiveStationDidChangeHandler;
				if (__h != null)
					__h (sender, new global::System.EventArgs ());
			}

			/// <summary>
			/// Public multicast field; it is null when no handler is attached.
			/// </summary>
			public EventHandler ActiveStationDidChangeHandler;
			/// <summary>
			/// Raises CurrentItemDidChangeHandler with sender and a new EventArgs.
			/// </summary>
			public void CurrentItemDidChange ()
			{
				// Read once into a local, as in ActiveStationDidChange.
				var __h = CurrentItemDidChangeHandler;
				if (__h != null)
					__h (sender, new global::System.EventArgs ());
			}

			public EventHandler CurrentItemDidChangeHandler;
			/// <summary>
			/// Raises NextItemAvailableHandler with sender and a new EventArgs.
			/// </summary>
			public void NextItemAvailable ()
			{
				// Read once into a local, as in ActiveStationDidChange.
				var __h = NextItemAvailableHandler;
				if (__h != null)
					__h (sender, new global::System.EventArgs ());
			}

			public EventHandler NextItemAvailableHandler;
			/// <summary>
			/// Raises NoMoreMusicHandler with sender and a new EventArgs.
			/// </summary>
			public void NoMoreMusic ()
			{
				// Read once into a local, as in ActiveStationDidChange.
				var __h = NoMoreMusicHandler;
				if (__h != null)
					__h (sender, new global::System.EventArgs ());
			}

			public EventHandler NoMoreMusicHandler;
			/// <summary>
			/// True only when all four handler fields are null. For example, a fresh implementor
			/// returns true, and attaching one NoMoreMusic handler makes it false.
			/// </summary>
			internal static bool __IsEmpty (IOfflineEventListenerImplementor value)
			{
				return value.ActiveStationDidChangeHandler == null && value.CurrentItemDidChangeHandler == null && value.NextItemAvailableHandler == null && value.NoMoreMusicHandler == null;
			}
		}

	}
}
