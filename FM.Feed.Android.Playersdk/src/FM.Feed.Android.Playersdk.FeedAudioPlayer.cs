/*
 * Wraps a Java audio player class and its nested Java types so C# code can drive them through JNI.
 * Every member follows the same path: arguments are packed into a stack-allocated JniArgumentValue
 * array in Java parameter order, the call goes through the shared static _members table using a
 * name-plus-signature key, and any returned handle is turned back into a managed wrapper, string,
 * list or array. Strings and lists made for a call are local references that a finally block
 * frees, so they are released even when the Java side throws. Listeners can be passed directly to
 * the Add/Remove methods or attached as C# events; the events lazily create one listener object
 * per listener kind, register it once and track it through a weak reference. A nested Builder
 * yields a player instance, and three nested Java enums expose their constants as static
 * properties.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk
{
	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedAudioPlayer", DoNotGenerateAcw=true)]
	public sealed class FeedAudioPlayer : global::Java.Lang.Object {

		/// <summary>
		/// Reads and writes a static boolean field on the Java class. The value is shared by every
		/// player in the process and is not held per instance. Because it is static, it can be read
		/// or set before any player has been constructed.
		/// </summary>
		[global::Android.Runtime.Register ("disableAudioFocus")]
		public static bool DisableAudioFocus {
			// The key joins the Java field name and its JNI type code, where Z means boolean. If
			// either part does not match the Java class, the field lookup fails at run time, not
			// at compile time.
			get { return _members.StaticFields.GetBooleanValue ("disableAudioFocus.Z"); }
			set { _members.StaticFields.SetValue ("disableAudioFocus.Z", value); }
		}

		/// <summary>
		/// One table per Java class. It resolves and caches the Java class reference and the method
		/// and field IDs looked up by the string keys used below. All instance, static and field
		/// access in this class goes through it; each nested type keeps a table of its own.
		/// </summary>
		internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/FeedAudioPlayer", typeof (FeedAudioPlayer));

		/// <summary>
		/// Handle of the Java class object resolved by _members. The new modifier hides the base
		/// member of the same name, so code asking this type for its class gets the player's Java
		/// class and not a base class.
		/// </summary>
		internal static new global::System.IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the runtime this class's member table, so operations done by the base class
		/// resolve methods and fields against the player's Java class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Together with ThresholdType, tells the base Java.Lang.Object which Java class and which
		/// managed type this wrapper stands for. Both values come from _members, so they always
		/// agree with each other.
		/// </summary>
		protected override global::System.IntPtr  ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		/// <summary>
		/// Returns the managed type registered in _members, which is FeedAudioPlayer itself.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps a Java object that already exists. The runtime uses this constructor when a Java
		/// handle has to be turned into a player wrapper, for example the one returned by
		/// Builder.Build. The transfer argument says whether this wrapper takes over the given
		/// reference or leaves it with the caller.
		/// </summary>
		internal FeedAudioPlayer (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/constructor[@name='FeedAudioPlayer' and count(parameter)=3 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String']]"
		[Register (".ctor", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)V", "")]
		public unsafe FeedAudioPlayer (global::Android.Content.Context context, string token, string secret) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Returns at once when a Java object is already bound to this wrapper, so a second
			// Java player is never created for the same managed object.
			if (Handle != IntPtr.Zero)
				return;

			// token and secret become Java strings held as local references. The finally block
			// below deletes them, which releases only this call's hold on them: a Java object the
			// constructor keeps stays valid. A null token or secret is sent as Java null.
			var native_token = JNIEnv.NewString (token);
			var native_secret = JNIEnv.NewString (secret);
			try {
				// Three slots, filled in the Java parameter order that the signature string spells
				// out: Context, String, String. A null context is passed as a zero handle, which
				// Java sees as null.
				var __args = stackalloc global::Java.Interop.JniArgumentValue [3];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_token);
				__args [2] = new JniArgumentValue (native_secret);
				// StartCreateInstance allocates the Java object for the constructor with this
				// signature but does not run the constructor yet. Passing GetType() lets the
				// runtime pick the Java class that matches the actual managed type.
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)V", GetType (), __args);
				// Binds the new Java object to this wrapper before the Java constructor runs, so
				// anything the constructor calls back into managed code can already find this
				// peer. TransferLocalRef hands the local reference over to the wrapper, which
				// replaces it with a reference of its own.
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				// Runs the Java constructor on the object bound above, using the same signature
				// and arguments. A Java exception thrown here reaches the caller as a managed
				// exception after the finally block has freed the strings.
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)V", this, __args);
			} finally {
				// Runs even when construction throws, so the two string local references never
				// outlive this call. JNI local reference tables have a limited size, so each call
				// releases what it created.
				JNIEnv.DeleteLocalRef (native_token);
				JNIEnv.DeleteLocalRef (native_secret);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/constructor[@name='FeedAudioPlayer' and count(parameter)=4 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='fm.feed.android.playersdk.AvailabilityListener']]"
		[Register (".ctor", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lfm/feed/android/playersdk/AvailabilityListener;)V", "")]
		public unsafe FeedAudioPlayer (global::Android.Content.Context context, string token, string secret, global::FM.Feed.Android.Playersdk.IAvailabilityListener availabilityListener) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Same two-step creation as the three-argument constructor, with the availability
			// listener added as a fourth argument.
			if (Handle != IntPtr.Zero)
				return;

			var native_token = JNIEnv.NewString (token);
			var native_secret = JNIEnv.NewString (secret);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [4];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_token);
				__args [2] = new JniArgumentValue (native_secret);
				// The listener must derive from Java.Lang.Object for this cast to succeed. Any
				// other IAvailabilityListener implementation throws InvalidCastException before
				// the Java object is created, and the finally block still frees both strings. A
				// null listener is sent as Java null.
				__args [3] = new JniArgumentValue ((availabilityListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) availabilityListener).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lfm/feed/android/playersdk/AvailabilityListener;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lfm/feed/android/playersdk/AvailabilityListener;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_token);
				JNIEnv.DeleteLocalRef (native_secret);
			}
		}

		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/constructor[@name='FeedAudioPlayer' and count(parameter)=5 and parameter[1][@type='android.content.Context'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='fm.feed.android.playersdk.AvailabilityListener'] and parameter[5][@type='fm.feed.android.playersdk.MockLocations']]"
		[Register (".ctor", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lfm/feed/android/playersdk/AvailabilityListener;Lfm/feed/android/playersdk/MockLocations;)V", "")]
		public unsafe FeedAudioPlayer (global::Android.Content.Context context, string token, string secret, global::FM.Feed.Android.Playersdk.IAvailabilityListener availabilityListener, global::FM.Feed.Android.Playersdk.MockLocations mockLocation) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Adds a MockLocations value as the fifth argument. Passing null for it, or for the
			// listener, sends Java null in that slot.
			if (Handle != IntPtr.Zero)
				return;

			var native_token = JNIEnv.NewString (token);
			var native_secret = JNIEnv.NewString (secret);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [5];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				__args [1] = new JniArgumentValue (native_token);
				__args [2] = new JniArgumentValue (native_secret);
				__args [3] = new JniArgumentValue ((availabilityListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) availabilityListener).Handle);
				// Index 4 is the last of five slots and matches the fifth type in the signature.
				// Adding or reordering a parameter means changing the array size, every index and
				// both signature strings together; a mismatch fails only at run time.
				__args [4] = new JniArgumentValue ((mockLocation == null) ? IntPtr.Zero : ((global::Java.Lang.Object) mockLocation).Handle);
				var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lfm/feed/android/playersdk/AvailabilityListener;Lfm/feed/android/playersdk/MockLocations;)V", GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;Lfm/feed/android/playersdk/AvailabilityListener;Lfm/feed/android/playersdk/MockLocations;)V", this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_token);
				JNIEnv.DeleteLocalRef (native_secret);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getActiveStation' and count(parameter)=0]"
		public unsafe global::FM.Feed.Android.Playersdk.Models.Station ActiveStation {
			// Only a getter exists, mapped to the Java method getActiveStation. The Register
			// attribute on the accessor is what links the two for the runtime.
			[Register ("getActiveStation", "()Lfm/feed/android/playersdk/models/Station;", "")]
			get {
				const string __id = "getActiveStation.()Lfm/feed/android/playersdk/models/Station;";
				// A nonvirtual call invokes exactly this Java class's method and skips any
				// override in a Java subclass. Passing null as the argument pointer is how a Java
				// method with no parameters is called.
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// Wraps the returned local reference and releases it. A Java null comes back as a
				// null Station, so callers check for null before use.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Station> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getArtWork' and count(parameter)=0]"
		public unsafe global::Android.Graphics.Bitmap ArtWork {
			[Register ("getArtWork", "()Landroid/graphics/Bitmap;", "")]
			get {
				const string __id = "getArtWork.()Landroid/graphics/Bitmap;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// Same pattern as ActiveStation. The Java Bitmap returned by getArtWork is wrapped
				// as an Android.Graphics.Bitmap, or comes back as null when Java returns null.
				return global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getBIsUpdatingSession' and count(parameter)=0]"
		public unsafe bool BIsUpdatingSession {
			// The getter and the setter map to separate Java methods, getBIsUpdatingSession and
			// setBIsUpdatingSession. The value therefore lives in the Java object, and no managed
			// copy is kept here.
			[Register ("getBIsUpdatingSession", "()Z", "")]
			get {
				const string __id = "getBIsUpdatingSession.()Z";
				var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
				// A Java boolean (Z) arrives directly as a C# bool. Primitive results need no
				// wrapper and no reference cleanup.
				return __rm;
			}

			[Register ("setBIsUpdatingSession", "(Z)V", "")]
			set {
				const string __id = "setBIsUpdatingSession.(Z)V";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// Packs the incoming bool into the single argument slot that the (Z)V signature
				// expects: one boolean in, nothing out.
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getClientId' and count(parameter)=0]"
		public unsafe string ClientId {
			[Register ("getClientId", "()Ljava/lang/String;", "")]
			get {
				const string __id = "getClientId.()Ljava/lang/String;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// GetString copies the Java string into a managed string and frees the local
				// reference. A Java null yields a null string.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getCurrentPlay' and count(parameter)=0]"
		public unsafe global::FM.Feed.Android.Playersdk.Models.Play CurrentPlay {
			[Register ("getCurrentPlay", "()Lfm/feed/android/playersdk/models/Play;", "")]
			get {
				const string __id = "getCurrentPlay.()Lfm/feed/android/playersdk/models/Play;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// Returns a Play wrapper for the result of getCurrentPlay, or null when the Java
				// method returns null.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.Play> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getCurrentPlayDuration' and count(parameter)=0]"
		public unsafe float CurrentPlayDuration {
			[Register ("getCurrentPlayDuration", "()F", "")]
			get {
				const string __id = "getCurrentPlayDuration.()F";
				// Single is the C# name for a Java float (F). The value is passed through
				// unchanged, with no unit conversion on this side.
				var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getCurrentPlaybackTime' and count(parameter)=0]"
		public unsafe float CurrentPlaybackTime {
			[Register ("getCurrentPlaybackTime", "()F", "")]
			get {
				const string __id = "getCurrentPlaybackTime.()F";
				// Nothing is cached here, so every access makes a new JNI call and two reads in a
				// row can return different values.
				var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getLocalOfflineStationList' and count(parameter)=0]"
		public unsafe global::FM.Feed.Android.Playersdk.Models.StationList LocalOfflineStationList {
			[Register ("getLocalOfflineStationList", "()Lfm/feed/android/playersdk/models/StationList;", "")]
			get {
				const string __id = "getLocalOfflineStationList.()Lfm/feed/android/playersdk/models/StationList;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// Wraps whatever getLocalOfflineStationList returns as a StationList, or returns
				// null for a Java null.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.StationList> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getMSessionUpdateListener' and count(parameter)=0]"
		public unsafe global::FM.Feed.Android.Playersdk.ISessionUpdateListener MSessionUpdateListener {
			// Reads the listener currently stored in the Java object. That can be one assigned
			// through this property or the implementor installed by the MSessionUpdate event,
			// because both paths write through the same Java setter.
			[Register ("getMSessionUpdateListener", "()Lfm/feed/android/playersdk/SessionUpdateListener;", "")]
			get {
				const string __id = "getMSessionUpdateListener.()Lfm/feed/android/playersdk/SessionUpdateListener;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.ISessionUpdateListener> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			// Assigning here calls the same Java setter that the MSessionUpdate event uses.
			// Setting a listener directly while that event has subscribers can therefore replace
			// the event's implementor. Assigning null is sent as Java null.
			[Register ("setMSessionUpdateListener", "(Lfm/feed/android/playersdk/SessionUpdateListener;)V", "")]
			set {
				const string __id = "setMSessionUpdateListener.(Lfm/feed/android/playersdk/SessionUpdateListener;)V";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getMaxBitrate' and count(parameter)=0]"
		public unsafe int MaxBitrate {
			[Register ("getMaxBitrate", "()I", "")]
			get {
				const string __id = "getMaxBitrate.()I";
				// A Java int (I) maps to a C# int with the same 32-bit range, so no narrowing or
				// overflow happens in either direction.
				var __rm = _members.InstanceMethods.InvokeNonvirtualInt32Method (__id, this, null);
				return __rm;
			}

			[Register ("setMaxBitrate", "(I)V", "")]
			set {
				const string __id = "setMaxBitrate.(I)V";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// The value is sent unchecked, so zero or negative numbers reach setMaxBitrate
				// exactly as given.
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getMixingAudioPlayerEventListener' and count(parameter)=0]"
		public unsafe global::FM.Feed.Android.Playersdk.IMixingAudioPlayerEventListener MixingAudioPlayerEventListener {
			// Getter only; this class has no setter for this listener. The $ in the signature is
			// how JNI names the nested Java type MixingAudioPlayer$EventListener, which C# exposes
			// as IMixingAudioPlayerEventListener.
			[Register ("getMixingAudioPlayerEventListener", "()Lfm/feed/android/playersdk/MixingAudioPlayer$EventListener;", "")]
			get {
				const string __id = "getMixingAudioPlayerEventListener.()Lfm/feed/android/playersdk/MixingAudioPlayer$EventListener;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.IMixingAudioPlayerEventListener> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getNotificationStyle' and count(parameter)=0]"
		public unsafe global::FM.Feed.Android.Playersdk.Models.NotificationStyle NotificationStyle {
			[Register ("getNotificationStyle", "()Lfm/feed/android/playersdk/models/NotificationStyle;", "")]
			get {
				const string __id = "getNotificationStyle.()Lfm/feed/android/playersdk/models/NotificationStyle;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.NotificationStyle> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			// Sends the NotificationStyle handle, or Java null when value is null.
			[Register ("setNotificationStyle", "(Lfm/feed/android/playersdk/models/NotificationStyle;)V", "")]
			set {
				const string __id = "setNotificationStyle.(Lfm/feed/android/playersdk/models/NotificationStyle;)V";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getOfflineStorageUsed' and count(parameter)=0]"
		public unsafe long OfflineStorageUsed {
			[Register ("getOfflineStorageUsed", "()J", "")]
			get {
				const string __id = "getOfflineStorageUsed.()J";
				// A Java long (J) maps to a C# long, so the 64-bit value returned by
				// getOfflineStorageUsed is passed through unchanged.
				var __rm = _members.InstanceMethods.InvokeNonvirtualInt64Method (__id, this, null);
				return __rm;
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getPendingIntent' and count(parameter)=0]"
		public unsafe global::Android.App.PendingIntent PendingIntent {
			[Register ("getPendingIntent", "()Landroid/app/PendingIntent;", "")]
			get {
				const string __id = "getPendingIntent.()Landroid/app/PendingIntent;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::Android.App.PendingIntent> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			[Register ("setPendingIntent", "(Landroid/app/PendingIntent;)V", "")]
			set {
				const string __id = "setPendingIntent.(Landroid/app/PendingIntent;)V";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// Forwards the PendingIntent handle to setPendingIntent, or Java null when value
				// is null.
				__args [0] = new JniArgumentValue ((value == null) ? IntPtr.Zero : ((global::Java.Lang.Object) value).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getPlayHistory' and count(parameter)=0]"
		public unsafe global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Play> PlayHistory {
			[Register ("getPlayHistory", "()Ljava/util/List;", "")]
			get {
				const string __id = "getPlayHistory.()Ljava/util/List;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// FromJniHandle wraps the returned java.util.List as a managed IList<Play> and
				// takes over the local reference. A Java null gives null.
				return global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.Play>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getPlayQueueEditor' and count(parameter)=0]"
		public unsafe global::FM.Feed.Android.Playersdk.Models.PlayList.Editor PlayQueueEditor {
			[Register ("getPlayQueueEditor", "()Lfm/feed/android/playersdk/models/PlayList$Editor;", "")]
			get {
				const string __id = "getPlayQueueEditor.()Lfm/feed/android/playersdk/models/PlayList$Editor;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// PlayList$Editor is a nested Java class. The $ in the signature is how JNI names
				// it, while C# exposes it as PlayList.Editor.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.PlayList.Editor> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getRemoteOfflineStationList' and count(parameter)=0]"
		public unsafe global::FM.Feed.Android.Playersdk.Models.StationList RemoteOfflineStationList {
			[Register ("getRemoteOfflineStationList", "()Lfm/feed/android/playersdk/models/StationList;", "")]
			get {
				const string __id = "getRemoteOfflineStationList.()Lfm/feed/android/playersdk/models/StationList;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// Same shape as LocalOfflineStationList, but backed by the Java getter
				// getRemoteOfflineStationList.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.StationList> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getSecondsOfCrossfade' and count(parameter)=0]"
		public unsafe float SecondsOfCrossfade {
			[Register ("getSecondsOfCrossfade", "()F", "")]
			get {
				const string __id = "getSecondsOfCrossfade.()F";
				var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, null);
				return __rm;
			}

			[Register ("setSecondsOfCrossfade", "(F)V", "")]
			set {
				const string __id = "setSecondsOfCrossfade.(F)V";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// The float goes to setSecondsOfCrossfade with no range check on this side, so any
				// float value, including a negative one, reaches Java as given.
				__args [0] = new JniArgumentValue (value);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getState' and count(parameter)=0]"
		public unsafe global::FM.Feed.Android.Playersdk.State State {
			[Register ("getState", "()Lfm/feed/android/playersdk/State;", "")]
			get {
				const string __id = "getState.()Lfm/feed/android/playersdk/State;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// State is a Java object type from this namespace, not a C# enum. The getter
				// returns a wrapper for whatever getState returns, or null.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.State> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='getStationList' and count(parameter)=0]"
		public unsafe global::FM.Feed.Android.Playersdk.Models.StationList StationList {
			[Register ("getStationList", "()Lfm/feed/android/playersdk/models/StationList;", "")]
			get {
				const string __id = "getStationList.()Lfm/feed/android/playersdk/models/StationList;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// Wraps the result of getStationList. Like every getter here, it asks Java on each
				// access and keeps no copy.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.StationList> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='addAudioFocusListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.AudioFocusListener']]"
		[Register ("addAudioFocusListener", "(Lfm/feed/android/playersdk/AudioFocusListener;)V", "")]
		public unsafe void AddAudioFocusListener (global::FM.Feed.Android.Playersdk.IAudioFocusListener audioFocusListener)
		{
			// Registers the listener with the Java player; nothing is recorded on the managed
			// side. To unregister, pass the same object to RemoveAudioFocusListener. The three
			// audio-focus events further down also call this method, through a listener object of
			// their own.
			const string __id = "addAudioFocusListener.(Lfm/feed/android/playersdk/AudioFocusListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// Listener implementations must derive from Java.Lang.Object for this cast to succeed.
			// Null is sent as Java null.
			__args [0] = new JniArgumentValue ((audioFocusListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) audioFocusListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='addAvailabilityListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.AvailabilityListener']]"
		[Register ("addAvailabilityListener", "(Lfm/feed/android/playersdk/AvailabilityListener;)V", "")]
		public unsafe void AddAvailabilityListener (global::FM.Feed.Android.Playersdk.IAvailabilityListener eventListener)
		{
			// Registers directly with Java. This class has no method that removes an availability
			// listener, which is why removing the last PlayerAvailable or PlayerUnavailable
			// handler throws.
			const string __id = "addAvailabilityListener.(Lfm/feed/android/playersdk/AvailabilityListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((eventListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) eventListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='addLikeStatusChangeListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.LikeStatusChangeListener']]"
		[Register ("addLikeStatusChangeListener", "(Lfm/feed/android/playersdk/LikeStatusChangeListener;)V", "")]
		public unsafe void AddLikeStatusChangeListener (global::FM.Feed.Android.Playersdk.ILikeStatusChangeListener likeStatusChangeListener)
		{
			// Registers a like-status listener. The LikeStatusChange event calls this same method
			// once, for its shared implementor.
			const string __id = "addLikeStatusChangeListener.(Lfm/feed/android/playersdk/LikeStatusChangeListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((likeStatusChangeListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) likeStatusChangeListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='addMusicQueuedListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.MusicQueuedListener']]"
		[Register ("addMusicQueuedListener", "(Lfm/feed/android/playersdk/MusicQueuedListener;)V", "")]
		public unsafe void AddMusicQueuedListener (global::FM.Feed.Android.Playersdk.IMusicQueuedListener musicQueuedListener)
		{
			// Registers a music-queued listener. The MusicQueued event uses this same method for
			// its shared implementor.
			const string __id = "addMusicQueuedListener.(Lfm/feed/android/playersdk/MusicQueuedListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((musicQueuedListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) musicQueuedListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='addOutOfMusicListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.OutOfMusicListener']]"
		[Register ("addOutOfMusicListener", "(Lfm/feed/android/playersdk/OutOfMusicListener;)V", "")]
		public unsafe void AddOutOfMusicListener (global::FM.Feed.Android.Playersdk.IOutOfMusicListener outOfMusicListener)
		{
			// Registers an out-of-music listener. The OutOfMusic event uses this same method for
			// its shared implementor.
			const string __id = "addOutOfMusicListener.(Lfm/feed/android/playersdk/OutOfMusicListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((outOfMusicListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) outOfMusicListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='addPlayListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.PlayListener']]"
		[Register ("addPlayListener", "(Lfm/feed/android/playersdk/PlayListener;)V", "")]
		public unsafe void AddPlayListener (global::FM.Feed.Android.Playersdk.IPlayListener playListener)
		{
			// Called both directly by callers and by the PlayStarted, ProgressUpdate and
			// SkipStatusChanged events. Those three events share a single listener object, which
			// is registered here once.
			const string __id = "addPlayListener.(Lfm/feed/android/playersdk/PlayListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((playListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) playListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='addSkipListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.SkipListener']]"
		[Register ("addSkipListener", "(Lfm/feed/android/playersdk/SkipListener;)V", "")]
		public unsafe void AddSkipListener (global::FM.Feed.Android.Playersdk.ISkipListener eventListener)
		{
			// Registers a skip listener. The SkipEvent event uses this same method for its shared
			// implementor.
			const string __id = "addSkipListener.(Lfm/feed/android/playersdk/SkipListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((eventListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) eventListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='addStateListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.StateListener']]"
		[Register ("addStateListener", "(Lfm/feed/android/playersdk/StateListener;)V", "")]
		public unsafe void AddStateListener (global::FM.Feed.Android.Playersdk.IStateListener stateListener)
		{
			// Registers a state listener. The StateEvent event uses this same method for its
			// shared implementor.
			const string __id = "addStateListener.(Lfm/feed/android/playersdk/StateListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((stateListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) stateListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='addStationChangedListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.StationChangedListener']]"
		[Register ("addStationChangedListener", "(Lfm/feed/android/playersdk/StationChangedListener;)V", "")]
		public unsafe void AddStationChangedListener (global::FM.Feed.Android.Playersdk.IStationChangedListener stationChangedListener)
		{
			// Registers a station-changed listener. The StationChanged event uses this same method
			// for its shared implementor.
			const string __id = "addStationChangedListener.(Lfm/feed/android/playersdk/StationChangedListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((stationChangedListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) stationChangedListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='addUnhandledErrorListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.UnhandledErrorListener']]"
		[Register ("addUnhandledErrorListener", "(Lfm/feed/android/playersdk/UnhandledErrorListener;)V", "")]
		public unsafe void AddUnhandledErrorListener (global::FM.Feed.Android.Playersdk.IUnhandledErrorListener eventListener)
		{
			// Registers an unhandled-error listener. The UnhandledError event uses this same
			// method for its shared implementor.
			const string __id = "addUnhandledErrorListener.(Lfm/feed/android/playersdk/UnhandledErrorListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((eventListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) eventListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='canSeek' and count(parameter)=0]"
		[Register ("canSeek", "()Z", "")]
		public unsafe bool CanSeek ()
		{
			const string __id = "canSeek.()Z";
			// Asks the Java player every time; the answer is not cached. Seek itself does not call
			// this method first.
			var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='canSkip' and count(parameter)=0]"
		[Register ("canSkip", "()Z", "")]
		public unsafe bool CanSkip ()
		{
			const string __id = "canSkip.()Z";
			// Asks the Java player every time whether a skip is allowed. Neither Skip overload
			// checks it first.
			var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, null);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='createNewClientId' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.ClientIdListener']]"
		[Register ("createNewClientId", "(Lfm/feed/android/playersdk/ClientIdListener;)V", "")]
		public unsafe void CreateNewClientId (global::FM.Feed.Android.Playersdk.IClientIdListener listener)
		{
			const string __id = "createNewClientId.(Lfm/feed/android/playersdk/ClientIdListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// The Java method returns void, so any result can only come back through the listener,
			// after this call has already returned.
			__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='deleteAllOfflineStations' and count(parameter)=0]"
		[Register ("deleteAllOfflineStations", "()V", "")]
		public unsafe void DeleteAllOfflineStations ()
		{
			const string __id = "deleteAllOfflineStations.()V";
			// Takes no arguments and returns no result; the null argument pointer matches the
			// empty parameter list in ()V.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='deleteOfflineStation' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Station']]"
		[Register ("deleteOfflineStation", "(Lfm/feed/android/playersdk/models/Station;)V", "")]
		public unsafe void DeleteOfflineStation (global::FM.Feed.Android.Playersdk.Models.Station station)
		{
			const string __id = "deleteOfflineStation.(Lfm/feed/android/playersdk/models/Station;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// Station exposes Handle directly, so no cast is needed here, unlike the listener
			// parameters. A null station is sent as Java null.
			__args [0] = new JniArgumentValue ((station == null) ? IntPtr.Zero : station.Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='destroyInstance' and count(parameter)=0]"
		[Register ("destroyInstance", "()V", "")]
		public unsafe void DestroyInstance ()
		{
			const string __id = "destroyInstance.()V";
			// Calls destroyInstance on the Java player. This wrapper and its handle stay in place,
			// because the call does not dispose them.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='dislike' and count(parameter)=0]"
		[Register ("dislike", "()V", "")]
		public unsafe void Dislike ()
		{
			const string __id = "dislike.()V";
			// The parameterless overload sends no argument; the overload below names the AudioFile
			// explicitly. The two are told apart only by their JNI signatures, ()V and
			// (Lfm/…/AudioFile;)V.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='dislike' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile']]"
		[Register ("dislike", "(Lfm/feed/android/playersdk/models/AudioFile;)V", "")]
		public unsafe void Dislike (global::FM.Feed.Android.Playersdk.Models.AudioFile audioFile)
		{
			const string __id = "dislike.(Lfm/feed/android/playersdk/models/AudioFile;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// A null audioFile is sent as Java null instead of falling back to the parameterless
			// overload.
			__args [0] = new JniArgumentValue ((audioFile == null) ? IntPtr.Zero : audioFile.Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='downloadAndSync' and count(parameter)=2 and parameter[1][@type='fm.feed.android.playersdk.models.Station'] and parameter[2][@type='fm.feed.android.playersdk.StationDownloadListener']]"
		[Register ("downloadAndSync", "(Lfm/feed/android/playersdk/models/Station;Lfm/feed/android/playersdk/StationDownloadListener;)V", "")]
		public unsafe void DownloadAndSync (global::FM.Feed.Android.Playersdk.Models.Station station, global::FM.Feed.Android.Playersdk.IStationDownloadListener downloadListener)
		{
			const string __id = "downloadAndSync.(Lfm/feed/android/playersdk/models/Station;Lfm/feed/android/playersdk/StationDownloadListener;)V";
			// Two-argument overload. The Java signature lists Station, then the listener, and the
			// slots follow that order.
			var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((station == null) ? IntPtr.Zero : station.Handle);
			__args [1] = new JniArgumentValue ((downloadListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) downloadListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='downloadAndSync' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='fm.feed.android.playersdk.models.Station'] and parameter[3][@type='fm.feed.android.playersdk.StationDownloadListener']]"
		[Register ("downloadAndSync", "(ILfm/feed/android/playersdk/models/Station;Lfm/feed/android/playersdk/StationDownloadListener;)V", "")]
		public unsafe void DownloadAndSync (int targetMins, global::FM.Feed.Android.Playersdk.Models.Station station, global::FM.Feed.Android.Playersdk.IStationDownloadListener downloadListener)
		{
			const string __id = "downloadAndSync.(ILfm/feed/android/playersdk/models/Station;Lfm/feed/android/playersdk/StationDownloadListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [3];
			__args [0] = new JniArgumentValue (targetMins);
			__args [1] = new JniArgumentValue ((station == null) ? IntPtr.Zero : station.Handle);
			__args [2] = new JniArgumentValue ((downloadListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) downloadListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='like' and count(parameter)=0]"
		[Register ("like", "()V", "")]
		public unsafe void Like ()
		{
			const string __id = "like.()V";
			// Parameterless like call, the counterpart of Dislike() and Unlike().
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='like' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile']]"
		[Register ("like", "(Lfm/feed/android/playersdk/models/AudioFile;)V", "")]
		public unsafe void Like (global::FM.Feed.Android.Playersdk.Models.AudioFile audioFile)
		{
			const string __id = "like.(Lfm/feed/android/playersdk/models/AudioFile;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((audioFile == null) ? IntPtr.Zero : audioFile.Handle);
			// Sends the AudioFile handle, or Java null, to like(AudioFile).
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='logEvent' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("logEvent", "(Ljava/lang/String;)V", "")]
		public unsafe void LogEvent (string e)
		{
			const string __id = "logEvent.(Ljava/lang/String;)V";
			// The event name is converted to a Java string whose local reference is freed in the
			// finally block. A null e is sent as Java null.
			var native_e = JNIEnv.NewString (e);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_e);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_e);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='logEvent' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.Object']]"
		[Register ("logEvent", "(Ljava/lang/String;Ljava/lang/Object;)V", "")]
		public unsafe void LogEvent (string e, global::Java.Lang.Object @params)
		{
			const string __id = "logEvent.(Ljava/lang/String;Ljava/lang/Object;)V";
			var native_e = JNIEnv.NewString (e);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_e);
				// @params can be any Java object, or Java null. The @ prefix is needed because
				// params is a C# keyword.
				__args [1] = new JniArgumentValue ((@params == null) ? IntPtr.Zero : @params.Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_e);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='maxSeekableLengthInSeconds' and count(parameter)=0]"
		[Register ("maxSeekableLengthInSeconds", "()F", "")]
		public unsafe float MaxSeekableLengthInSeconds ()
		{
			const string __id = "maxSeekableLengthInSeconds.()F";
			// Passes the Java float result straight through, with no rounding or conversion on
			// this side.
			var __rm = _members.InstanceMethods.InvokeNonvirtualSingleMethod (__id, this, null);
			return __rm;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='pause' and count(parameter)=0]"
		[Register ("pause", "()V", "")]
		public unsafe void Pause ()
		{
			const string __id = "pause.()V";
			// Zero-argument Java call. A Java exception it raises reaches the caller as a managed
			// exception.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='play' and count(parameter)=0]"
		[Register ("play", "()V", "")]
		public unsafe void Play ()
		{
			const string __id = "play.()V";
			// The parameterless play overload. The overloads below differ only in what they send:
			// an AudioFile, a Station or a list, with or without a crossfade flag.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='play' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile']]"
		[Register ("play", "(Lfm/feed/android/playersdk/models/AudioFile;)V", "")]
		public unsafe void Play (global::FM.Feed.Android.Playersdk.Models.AudioFile audioFile)
		{
			const string __id = "play.(Lfm/feed/android/playersdk/models/AudioFile;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((audioFile == null) ? IntPtr.Zero : audioFile.Handle);
			// Overloads of play are told apart only by their JNI signatures. This one sends an
			// AudioFile, or Java null when audioFile is null.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='play' and count(parameter)=2 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile'] and parameter[2][@type='boolean']]"
		[Register ("play", "(Lfm/feed/android/playersdk/models/AudioFile;Z)V", "")]
		public unsafe void Play (global::FM.Feed.Android.Playersdk.Models.AudioFile audioFile, bool withCrossfade)
		{
			const string __id = "play.(Lfm/feed/android/playersdk/models/AudioFile;Z)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((audioFile == null) ? IntPtr.Zero : audioFile.Handle);
			// withCrossfade goes in the second slot as a Java boolean, matching the trailing Z in
			// the signature.
			__args [1] = new JniArgumentValue (withCrossfade);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='play' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.Station']]"
		[Register ("play", "(Lfm/feed/android/playersdk/models/Station;)V", "")]
		public unsafe void Play (global::FM.Feed.Android.Playersdk.Models.Station station)
		{
			const string __id = "play.(Lfm/feed/android/playersdk/models/Station;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((station == null) ? IntPtr.Zero : station.Handle);
			// Station overload; it sends the Station handle, or Java null.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='play' and count(parameter)=2 and parameter[1][@type='fm.feed.android.playersdk.models.Station'] and parameter[2][@type='boolean']]"
		[Register ("play", "(Lfm/feed/android/playersdk/models/Station;Z)V", "")]
		public unsafe void Play (global::FM.Feed.Android.Playersdk.Models.Station station, bool withCrossfade)
		{
			const string __id = "play.(Lfm/feed/android/playersdk/models/Station;Z)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((station == null) ? IntPtr.Zero : station.Handle);
			// Same as the Station overload, with the crossfade flag in the second slot.
			__args [1] = new JniArgumentValue (withCrossfade);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='play' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;fm.feed.android.playersdk.models.AudioFile&gt;']]"
		[Register ("play", "(Ljava/util/List;)V", "")]
		public unsafe void Play (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.AudioFile> audioFiles)
		{
			const string __id = "play.(Ljava/util/List;)V";
			// ToLocalJniHandle turns the managed list into a local reference to a Java List. A
			// null audioFiles gives a zero handle, which Java sees as null.
			var native_audioFiles = global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.AudioFile>.ToLocalJniHandle (audioFiles);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_audioFiles);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				// Frees the list's local reference after the call, even if Java throws. A Java
				// object that the player kept stays valid, because only this call's hold on it is
				// released.
				JNIEnv.DeleteLocalRef (native_audioFiles);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='play' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;fm.feed.android.playersdk.models.AudioFile&gt;'] and parameter[2][@type='boolean']]"
		[Register ("play", "(Ljava/util/List;Z)V", "")]
		public unsafe void Play (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.AudioFile> audioFiles, bool withCrossfade)
		{
			const string __id = "play.(Ljava/util/List;Z)V";
			// Same list conversion as the single-argument overload; the crossfade flag follows in
			// the second slot.
			var native_audioFiles = global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.AudioFile>.ToLocalJniHandle (audioFiles);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_audioFiles);
				__args [1] = new JniArgumentValue (withCrossfade);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_audioFiles);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='prepareStations' and count(parameter)=1 and parameter[1][@type='java.util.List&lt;fm.feed.android.playersdk.models.Station&gt;']]"
		[Register ("prepareStations", "(Ljava/util/List;)V", "")]
		public unsafe void PrepareStations (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> stations)
		{
			const string __id = "prepareStations.(Ljava/util/List;)V";
			// Converts the station list to a local Java List reference, which the finally block
			// frees.
			var native_stations = global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.Station>.ToLocalJniHandle (stations);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_stations);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_stations);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='prepareStations' and count(parameter)=2 and parameter[1][@type='java.util.List&lt;fm.feed.android.playersdk.models.Station&gt;'] and parameter[2][@type='fm.feed.android.playersdk.CachePreparedListener']]"
		[Register ("prepareStations", "(Ljava/util/List;Lfm/feed/android/playersdk/CachePreparedListener;)V", "")]
		public unsafe void PrepareStations (global::System.Collections.Generic.IList<global::FM.Feed.Android.Playersdk.Models.Station> stations, global::FM.Feed.Android.Playersdk.ICachePreparedListener listener)
		{
			const string __id = "prepareStations.(Ljava/util/List;Lfm/feed/android/playersdk/CachePreparedListener;)V";
			var native_stations = global::Android.Runtime.JavaList<global::FM.Feed.Android.Playersdk.Models.Station>.ToLocalJniHandle (stations);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
				__args [0] = new JniArgumentValue (native_stations);
				// Optional listener in the second slot; null is sent as Java null.
				__args [1] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_stations);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='prepareToPlay' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile']]"
		[Register ("prepareToPlay", "(Lfm/feed/android/playersdk/models/AudioFile;)V", "")]
		public unsafe void PrepareToPlay (global::FM.Feed.Android.Playersdk.Models.AudioFile audioFile)
		{
			const string __id = "prepareToPlay.(Lfm/feed/android/playersdk/models/AudioFile;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// Sends one AudioFile, or Java null, to prepareToPlay.
			__args [0] = new JniArgumentValue ((audioFile == null) ? IntPtr.Zero : audioFile.Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='prepareToPlay' and count(parameter)=2 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile'] and parameter[2][@type='fm.feed.android.playersdk.MusicQueuedListener']]"
		[Register ("prepareToPlay", "(Lfm/feed/android/playersdk/models/AudioFile;Lfm/feed/android/playersdk/MusicQueuedListener;)V", "")]
		public unsafe void PrepareToPlay (global::FM.Feed.Android.Playersdk.Models.AudioFile audioFile, global::FM.Feed.Android.Playersdk.IMusicQueuedListener listener)
		{
			const string __id = "prepareToPlay.(Lfm/feed/android/playersdk/models/AudioFile;Lfm/feed/android/playersdk/MusicQueuedListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((audioFile == null) ? IntPtr.Zero : audioFile.Handle);
			// The listener given here is passed with this one call. AddMusicQueuedListener is a
			// separate registration method for the same listener type.
			__args [1] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='prepareToPlay' and count(parameter)=2 and parameter[1][@type='fm.feed.android.playersdk.models.Station'] and parameter[2][@type='fm.feed.android.playersdk.MusicQueuedListener']]"
		[Register ("prepareToPlay", "(Lfm/feed/android/playersdk/models/Station;Lfm/feed/android/playersdk/MusicQueuedListener;)V", "")]
		public unsafe void PrepareToPlay (global::FM.Feed.Android.Playersdk.Models.Station station, global::FM.Feed.Android.Playersdk.IMusicQueuedListener listener)
		{
			// Station overload of prepareToPlay, with the same listener type as the AudioFile
			// overload above.
			const string __id = "prepareToPlay.(Lfm/feed/android/playersdk/models/Station;Lfm/feed/android/playersdk/MusicQueuedListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			__args [0] = new JniArgumentValue ((station == null) ? IntPtr.Zero : station.Handle);
			__args [1] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='removeAudioFocusListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.AudioFocusListener']]"
		[Register ("removeAudioFocusListener", "(Lfm/feed/android/playersdk/AudioFocusListener;)V", "")]
		public unsafe void RemoveAudioFocusListener (global::FM.Feed.Android.Playersdk.IAudioFocusListener audioFocusListener)
		{
			// Sends the listener handle to Java to unregister it. Pass the same object that was
			// given to AddAudioFocusListener, so that Java receives the same object.
			const string __id = "removeAudioFocusListener.(Lfm/feed/android/playersdk/AudioFocusListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((audioFocusListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) audioFocusListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='removeLikeStatusChangeListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.LikeStatusChangeListener']]"
		[Register ("removeLikeStatusChangeListener", "(Lfm/feed/android/playersdk/LikeStatusChangeListener;)V", "")]
		public unsafe void RemoveLikeStatusChangeListener (global::FM.Feed.Android.Playersdk.ILikeStatusChangeListener likeStatusChangeListener)
		{
			// Counterpart of AddLikeStatusChangeListener. The LikeStatusChange event calls it once
			// its last handler is removed.
			const string __id = "removeLikeStatusChangeListener.(Lfm/feed/android/playersdk/LikeStatusChangeListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((likeStatusChangeListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) likeStatusChangeListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='removeMusicQueuedListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.MusicQueuedListener']]"
		[Register ("removeMusicQueuedListener", "(Lfm/feed/android/playersdk/MusicQueuedListener;)V", "")]
		public unsafe void RemoveMusicQueuedListener (global::FM.Feed.Android.Playersdk.IMusicQueuedListener musicQueuedListener)
		{
			// Counterpart of AddMusicQueuedListener. The MusicQueued event calls it once its last
			// handler is removed.
			const string __id = "removeMusicQueuedListener.(Lfm/feed/android/playersdk/MusicQueuedListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((musicQueuedListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) musicQueuedListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='removeOutOfMusicListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.OutOfMusicListener']]"
		[Register ("removeOutOfMusicListener", "(Lfm/feed/android/playersdk/OutOfMusicListener;)V", "")]
		public unsafe void RemoveOutOfMusicListener (global::FM.Feed.Android.Playersdk.IOutOfMusicListener outOfMusicListener)
		{
			// Counterpart of AddOutOfMusicListener. The OutOfMusic event calls it once its last
			// handler is removed.
			const string __id = "removeOutOfMusicListener.(Lfm/feed/android/playersdk/OutOfMusicListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((outOfMusicListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) outOfMusicListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='removePlayListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.PlayListener']]"
		[Register ("removePlayListener", "(Lfm/feed/android/playersdk/PlayListener;)V", "")]
		public unsafe void RemovePlayListener (global::FM.Feed.Android.Playersdk.IPlayListener playListener)
		{
			// Counterpart of AddPlayListener. The three play events call it only after all three
			// have lost their last handler.
			const string __id = "removePlayListener.(Lfm/feed/android/playersdk/PlayListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((playListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) playListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='removeSkipListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.SkipListener']]"
		[Register ("removeSkipListener", "(Lfm/feed/android/playersdk/SkipListener;)V", "")]
		public unsafe void RemoveSkipListener (global::FM.Feed.Android.Playersdk.ISkipListener eventListener)
		{
			// Counterpart of AddSkipListener. The SkipEvent event calls it once its last handler
			// is removed.
			const string __id = "removeSkipListener.(Lfm/feed/android/playersdk/SkipListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((eventListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) eventListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='removeStateListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.StateListener']]"
		[Register ("removeStateListener", "(Lfm/feed/android/playersdk/StateListener;)V", "")]
		public unsafe void RemoveStateListener (global::FM.Feed.Android.Playersdk.IStateListener stateListener)
		{
			// Counterpart of AddStateListener. The StateEvent event calls it once its last handler
			// is removed.
			const string __id = "removeStateListener.(Lfm/feed/android/playersdk/StateListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((stateListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) stateListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='removeStationChangedListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.StationChangedListener']]"
		[Register ("removeStationChangedListener", "(Lfm/feed/android/playersdk/StationChangedListener;)V", "")]
		public unsafe void RemoveStationChangedListener (global::FM.Feed.Android.Playersdk.IStationChangedListener stationChangedListener)
		{
			// Counterpart of AddStationChangedListener. The StationChanged event calls it once its
			// last handler is removed.
			const string __id = "removeStationChangedListener.(Lfm/feed/android/playersdk/StationChangedListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((stationChangedListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) stationChangedListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='removeUnhandledErrorListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.UnhandledErrorListener']]"
		[Register ("removeUnhandledErrorListener", "(Lfm/feed/android/playersdk/UnhandledErrorListener;)V", "")]
		public unsafe void RemoveUnhandledErrorListener (global::FM.Feed.Android.Playersdk.IUnhandledErrorListener eventListener)
		{
			// Counterpart of AddUnhandledErrorListener. The UnhandledError event calls it once its
			// last handler is removed.
			const string __id = "removeUnhandledErrorListener.(Lfm/feed/android/playersdk/UnhandledErrorListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((eventListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) eventListener).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='seek' and count(parameter)=1 and parameter[1][@type='float']]"
		[Register ("seek", "(F)V", "")]
		public unsafe void Seek (float position)
		{
			const string __id = "seek.(F)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// Sends position as a Java float. This method does not call CanSeek first, so the
			// request goes to Java regardless of what CanSeek would report.
			__args [0] = new JniArgumentValue (position);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='seekCurrentStationBy' and count(parameter)=1 and parameter[1][@type='float']]"
		[Register ("seekCurrentStationBy", "(F)V", "")]
		public unsafe void SeekCurrentStationBy (float seconds)
		{
			const string __id = "seekCurrentStationBy.(F)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// seconds is passed to seekCurrentStationBy as a float, with no conversion or clamping
			// here.
			__args [0] = new JniArgumentValue (seconds);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='setActiveStation' and count(parameter)=2 and parameter[1][@type='fm.feed.android.playersdk.models.Station'] and parameter[2][@type='boolean']]"
		[Register ("setActiveStation", "(Lfm/feed/android/playersdk/models/Station;Z)V", "")]
		public unsafe void SetActiveStation (global::FM.Feed.Android.Playersdk.Models.Station station, bool withCrossfade)
		{
			const string __id = "setActiveStation.(Lfm/feed/android/playersdk/models/Station;Z)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [2];
			// Sends the Station and the crossfade flag in Java parameter order; a null station
			// goes to Java as null.
			__args [0] = new JniArgumentValue ((station == null) ? IntPtr.Zero : station.Handle);
			__args [1] = new JniArgumentValue (withCrossfade);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='setBaseUrl' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setBaseUrl", "(Ljava/lang/String;)V", "")]
		public static unsafe void SetBaseUrl (string url)
		{
			// Static, so it runs without a player instance and goes through StaticMethods.
			// Companion.SetBaseUrl instead calls a method of the same name on a Companion object.
			const string __id = "setBaseUrl.(Ljava/lang/String;)V";
			var native_url = JNIEnv.NewString (url);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_url);
				// A static call needs no this reference, only the class cached in _members.
				_members.StaticMethods.InvokeVoidMethod (__id, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_url);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='setClientId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("setClientId", "(Ljava/lang/String;)Z", "")]
		public unsafe bool SetClientId (string exportedClientId)
		{
			// Unlike most setters here, this one returns the Java boolean result of setClientId.
			const string __id = "setClientId.(Ljava/lang/String;)Z";
			var native_exportedClientId = JNIEnv.NewString (exportedClientId);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_exportedClientId);
				// The return inside try still runs the finally block, so the string reference is
				// freed after the result has been read.
				var __rm = _members.InstanceMethods.InvokeNonvirtualBooleanMethod (__id, this, __args);
				return __rm;
			} finally {
				JNIEnv.DeleteLocalRef (native_exportedClientId);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='setPlayer' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.MixingAudioPlayer']]"
		[Register ("setPlayer", "(Lfm/feed/android/playersdk/MixingAudioPlayer;)V", "")]
		public unsafe void SetPlayer (global::FM.Feed.Android.Playersdk.IMixingAudioPlayer player)
		{
			const string __id = "setPlayer.(Lfm/feed/android/playersdk/MixingAudioPlayer;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// Accepts any IMixingAudioPlayer implementation that is also a Java.Lang.Object;
			// otherwise the cast throws InvalidCastException. Null is sent as Java null.
			__args [0] = new JniArgumentValue ((player == null) ? IntPtr.Zero : ((global::Java.Lang.Object) player).Handle);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='setVolume' and count(parameter)=1 and parameter[1][@type='float']]"
		[Register ("setVolume", "(F)V", "")]
		public unsafe void SetVolume (float volume)
		{
			const string __id = "setVolume.(F)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			// volume is sent as a Java float, with no range check on this side.
			__args [0] = new JniArgumentValue (volume);
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='skip' and count(parameter)=0]"
		[Register ("skip", "()V", "")]
		public unsafe void Skip ()
		{
			const string __id = "skip.()V";
			// Parameterless skip request. CanSkip is not consulted here.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='skip' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.SkipListener']]"
		[Register ("skip", "(Lfm/feed/android/playersdk/SkipListener;)V", "")]
		public unsafe void Skip (global::FM.Feed.Android.Playersdk.ISkipListener skipListener)
		{
			const string __id = "skip.(Lfm/feed/android/playersdk/SkipListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((skipListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) skipListener).Handle);
			// This overload sends a SkipListener together with the skip request. AddSkipListener
			// is a separate registration method and is not called from here.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='stop' and count(parameter)=0]"
		[Register ("stop", "()V", "")]
		public unsafe void Stop ()
		{
			const string __id = "stop.()V";
			// Zero-argument stop call on the Java player. It does not touch any managed listener
			// or event state.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='submitLogsForRemoteDebuggingWithLabel' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("submitLogsForRemoteDebuggingWithLabel", "(Ljava/lang/String;)V", "")]
		public unsafe void SubmitLogsForRemoteDebuggingWithLabel (string msg)
		{
			const string __id = "submitLogsForRemoteDebuggingWithLabel.(Ljava/lang/String;)V";
			// The label is converted to a Java string and freed in finally; null is sent as Java
			// null.
			var native_msg = JNIEnv.NewString (msg);
			try {
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_msg);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_msg);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='switchToDefaultPlayer' and count(parameter)=0]"
		[Register ("switchToDefaultPlayer", "()V", "")]
		public unsafe void SwitchToDefaultPlayer ()
		{
			const string __id = "switchToDefaultPlayer.()V";
			// Zero-argument Java call, separate from SetPlayer, which takes a player argument.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='unlike' and count(parameter)=0]"
		[Register ("unlike", "()V", "")]
		public unsafe void Unlike ()
		{
			const string __id = "unlike.()V";
			// Parameterless unlike call, the counterpart of Like() and Dislike().
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='unlike' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.models.AudioFile']]"
		[Register ("unlike", "(Lfm/feed/android/playersdk/models/AudioFile;)V", "")]
		public unsafe void Unlike (global::FM.Feed.Android.Playersdk.Models.AudioFile audioFile)
		{
			const string __id = "unlike.(Lfm/feed/android/playersdk/models/AudioFile;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((audioFile == null) ? IntPtr.Zero : audioFile.Handle);
			// Sends the AudioFile handle, or Java null, to unlike(AudioFile).
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer']/method[@name='updateSession' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.SessionUpdateListener']]"
		[Register ("updateSession", "(Lfm/feed/android/playersdk/SessionUpdateListener;)V", "")]
		public unsafe void UpdateSession (global::FM.Feed.Android.Playersdk.ISessionUpdateListener listener)
		{
			const string __id = "updateSession.(Lfm/feed/android/playersdk/SessionUpdateListener;)V";
			var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
			__args [0] = new JniArgumentValue ((listener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) listener).Handle);
			// UpdateSession receives its listener as an argument on each call.
			// MSessionUpdateListener and the MSessionUpdate event instead store a listener on the
			// player through the Java setter.
			_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
		}

		/// <summary>
		/// Each event in this class is backed by one listener object per Java listener kind. That
		/// object is created on the first subscription and reused, so Java never gets one listener
		/// per handler.
		/// </summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.MusicPausedDueToAudioFocusLostEventArgs> MusicPausedDueToAudioFocusLost {
			add {
				// AddEventHandler looks up the IAudioFocusListenerImplementor held in the weak
				// reference. If none is alive, it builds one with
				// __CreateIAudioFocusListenerImplementor, registers it through
				// AddAudioFocusListener and stores it. It then attaches value to this callback's
				// handler field.
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.IAudioFocusListener, global::FM.Feed.Android.Playersdk.IAudioFocusListenerImplementor>(
						ref weak_implementor_AddAudioFocusListener,
						__CreateIAudioFocusListenerImplementor,
						AddAudioFocusListener,
						__h => __h.MusicPausedDueToAudioFocusLostHandler += value);
			}
			// Detaches value. When the implementor then has no handlers left for any of its
			// callbacks (__IsEmpty), it is unregistered through RemoveAudioFocusListener and the
			// weak reference is dropped, so the next subscription registers a fresh one.
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.IAudioFocusListener, global::FM.Feed.Android.Playersdk.IAudioFocusListenerImplementor>(
						ref weak_implementor_AddAudioFocusListener,
						global::FM.Feed.Android.Playersdk.IAudioFocusListenerImplementor.__IsEmpty,
						__v => RemoveAudioFocusListener (__v),
						__h => __h.MusicPausedDueToAudioFocusLostHandler -= value);
			}
		}
		
		/// <summary>
		/// Shares weak_implementor_AddAudioFocusListener with the two other focus events, so
		/// subscribing to all three registers a single listener with Java. Example: add a handler
		/// here, then one to MusicPausedDueToAudioFocusLost; AddAudioFocusListener runs once.
		/// Removing both runs RemoveAudioFocusListener once, at the second removal.
		/// </summary>
		public event global::System.EventHandler MusicWillBeResumedDueToAudioFocusGain {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.IAudioFocusListener, global::FM.Feed.Android.Playersdk.IAudioFocusListenerImplementor>(
						ref weak_implementor_AddAudioFocusListener,
						__CreateIAudioFocusListenerImplementor,
						AddAudioFocusListener,
						__h => __h.MusicWillBeResumedDueToAudioFocusGainHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.IAudioFocusListener, global::FM.Feed.Android.Playersdk.IAudioFocusListenerImplementor>(
						ref weak_implementor_AddAudioFocusListener,
						global::FM.Feed.Android.Playersdk.IAudioFocusListenerImplementor.__IsEmpty,
						__v => RemoveAudioFocusListener (__v),
						__h => __h.MusicWillBeResumedDueToAudioFocusGainHandler -= value);
			}
		}
		
		/// <summary>
		/// Third event on the shared audio-focus implementor. It uses its own handler field, so
		/// removing its handlers leaves the other two events working until they too are empty.
		/// </summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.VolumeChangedDueToTransientLossOrGainEventArgs> VolumeChangedDueToTransientLossOrGain {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.IAudioFocusListener, global::FM.Feed.Android.Playersdk.IAudioFocusListenerImplementor>(
						ref weak_implementor_AddAudioFocusListener,
						__CreateIAudioFocusListenerImplementor,
						AddAudioFocusListener,
						__h => __h.VolumeChangedDueToTransientLossOrGainHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.IAudioFocusListener, global::FM.Feed.Android.Playersdk.IAudioFocusListenerImplementor>(
						ref weak_implementor_AddAudioFocusListener,
						global::FM.Feed.Android.Playersdk.IAudioFocusListenerImplementor.__IsEmpty,
						__v => RemoveAudioFocusListener (__v),
						__h => __h.VolumeChangedDueToTransientLossOrGainHandler -= value);
			}
		}
		
		/// <summary>
		/// Weak reference to the shared audio-focus implementor; on its own it does not keep the
		/// implementor alive. If the reference holds no live implementor, the next subscription
		/// creates and registers a new one.
		/// </summary>
		WeakReference weak_implementor_AddAudioFocusListener;
		
		/// <summary>
		/// Factory passed to AddEventHandler. It gives this player to the implementor's
		/// constructor, and is only called when no live implementor exists.
		/// </summary>
		global::FM.Feed.Android.Playersdk.IAudioFocusListenerImplementor __CreateIAudioFocusListenerImplementor ()
		{
			return new global::FM.Feed.Android.Playersdk.IAudioFocusListenerImplementor (this);
		}

		/// <summary>
		/// The two availability events share weak_implementor_AddAvailabilityListener and register
		/// through AddAvailabilityListener on the first subscription to either of them.
		/// </summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.PlayerAvailableEventArgs> PlayerAvailable {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.IAvailabilityListener, global::FM.Feed.Android.Playersdk.IAvailabilityListenerImplementor>(
						ref weak_implementor_AddAvailabilityListener,
						__CreateIAvailabilityListenerImplementor,
						AddAvailabilityListener,
						__h => __h.OnPlayerAvailableHandler += value);
			}
			remove {
				// This class has no way to unregister an availability listener, so this step
				// throws NotSupportedException. It runs only once the implementor has no handlers
				// left: removing one of two handlers works, but removing the last one throws after
				// that handler has already been detached.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.IAvailabilityListener, global::FM.Feed.Android.Playersdk.IAvailabilityListenerImplementor>(
						ref weak_implementor_AddAvailabilityListener,
						global::FM.Feed.Android.Playersdk.IAvailabilityListenerImplementor.__IsEmpty,
						__v => throw new global::System.NotSupportedException ("Cannot unregister from FM.Feed.Android.Playersdk.IAvailabilityListener.AddAvailabilityListener"),
						__h => __h.OnPlayerAvailableHandler -= value);
			}
		}
		
		/// <summary>
		/// Shares the availability implementor with PlayerAvailable, so the NotSupportedException
		/// on removal appears only when the last handler of either event is removed.
		/// </summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.PlayerUnavailableEventArgs> PlayerUnavailable {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.IAvailabilityListener, global::FM.Feed.Android.Playersdk.IAvailabilityListenerImplementor>(
						ref weak_implementor_AddAvailabilityListener,
						__CreateIAvailabilityListenerImplementor,
						AddAvailabilityListener,
						__h => __h.OnPlayerUnavailableHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.IAvailabilityListener, global::FM.Feed.Android.Playersdk.IAvailabilityListenerImplementor>(
						ref weak_implementor_AddAvailabilityListener,
						global::FM.Feed.Android.Playersdk.IAvailabilityListenerImplementor.__IsEmpty,
						__v => throw new global::System.NotSupportedException ("Cannot unregister from FM.Feed.Android.Playersdk.IAvailabilityListener.AddAvailabilityListener"),
						__h => __h.OnPlayerUnavailableHandler -= value);
			}
		}
		
		/// <summary>
		/// Weak reference to the availability implementor that both availability events share.
		/// </summary>
		WeakReference weak_implementor_AddAvailabilityListener;
		
		/// <summary>
		/// Factory for the availability implementor; it gives this player to the new object's
		/// constructor.
		/// </summary>
		global::FM.Feed.Android.Playersdk.IAvailabilityListenerImplementor __CreateIAvailabilityListenerImplementor ()
		{
			return new global::FM.Feed.Android.Playersdk.IAvailabilityListenerImplementor (this);
		}

		/// <summary>
		/// Single-callback listener, so its implementor has one Handler field. Removing the last
		/// handler unregisters it through RemoveLikeStatusChangeListener.
		/// </summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.LikeStatusChangeEventArgs> LikeStatusChange {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.ILikeStatusChangeListener, global::FM.Feed.Android.Playersdk.ILikeStatusChangeListenerImplementor>(
						ref weak_implementor_AddLikeStatusChangeListener,
						__CreateILikeStatusChangeListenerImplementor,
						AddLikeStatusChangeListener,
						__h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.ILikeStatusChangeListener, global::FM.Feed.Android.Playersdk.ILikeStatusChangeListenerImplementor>(
						ref weak_implementor_AddLikeStatusChangeListener,
						global::FM.Feed.Android.Playersdk.ILikeStatusChangeListenerImplementor.__IsEmpty,
						__v => RemoveLikeStatusChangeListener (__v),
						__h => __h.Handler -= value);
			}
		}
		
		/// <summary>
		/// Weak reference to the like-status implementor, used only by LikeStatusChange.
		/// </summary>
		WeakReference weak_implementor_AddLikeStatusChangeListener;
		
		/// <summary>
		/// Factory for the like-status implementor, called on the first subscription or after the
		/// previous implementor was dropped.
		/// </summary>
		global::FM.Feed.Android.Playersdk.ILikeStatusChangeListenerImplementor __CreateILikeStatusChangeListenerImplementor ()
		{
			return new global::FM.Feed.Android.Playersdk.ILikeStatusChangeListenerImplementor (this);
		}

		/// <summary>
		/// Plain EventHandler with no extra data, backed by an IMusicQueuedListener implementor
		/// registered through AddMusicQueuedListener.
		/// </summary>
		public event global::System.EventHandler MusicQueued {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.IMusicQueuedListener, global::FM.Feed.Android.Playersdk.IMusicQueuedListenerImplementor>(
						ref weak_implementor_AddMusicQueuedListener,
						__CreateIMusicQueuedListenerImplementor,
						AddMusicQueuedListener,
						__h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.IMusicQueuedListener, global::FM.Feed.Android.Playersdk.IMusicQueuedListenerImplementor>(
						ref weak_implementor_AddMusicQueuedListener,
						global::FM.Feed.Android.Playersdk.IMusicQueuedListenerImplementor.__IsEmpty,
						__v => RemoveMusicQueuedListener (__v),
						__h => __h.Handler -= value);
			}
		}
		
		/// <summary>
		/// Weak reference to the music-queued implementor, used only by MusicQueued.
		/// </summary>
		WeakReference weak_implementor_AddMusicQueuedListener;
		
		/// <summary>
		/// Factory for the music-queued implementor; it gives this player to the new object's
		/// constructor.
		/// </summary>
		global::FM.Feed.Android.Playersdk.IMusicQueuedListenerImplementor __CreateIMusicQueuedListenerImplementor ()
		{
			return new global::FM.Feed.Android.Playersdk.IMusicQueuedListenerImplementor (this);
		}

		/// <summary>
		/// Plain EventHandler, backed by an IOutOfMusicListener implementor registered through
		/// AddOutOfMusicListener and unregistered when its last handler is removed.
		/// </summary>
		public event global::System.EventHandler OutOfMusic {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.IOutOfMusicListener, global::FM.Feed.Android.Playersdk.IOutOfMusicListenerImplementor>(
						ref weak_implementor_AddOutOfMusicListener,
						__CreateIOutOfMusicListenerImplementor,
						AddOutOfMusicListener,
						__h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.IOutOfMusicListener, global::FM.Feed.Android.Playersdk.IOutOfMusicListenerImplementor>(
						ref weak_implementor_AddOutOfMusicListener,
						global::FM.Feed.Android.Playersdk.IOutOfMusicListenerImplementor.__IsEmpty,
						__v => RemoveOutOfMusicListener (__v),
						__h => __h.Handler -= value);
			}
		}
		
		/// <summary>
		/// Weak reference to the out-of-music implementor, used only by OutOfMusic.
		/// </summary>
		WeakReference weak_implementor_AddOutOfMusicListener;
		
		/// <summary>
		/// Factory for the out-of-music implementor.
		/// </summary>
		global::FM.Feed.Android.Playersdk.IOutOfMusicListenerImplementor __CreateIOutOfMusicListenerImplementor ()
		{
			return new global::FM.Feed.Android.Playersdk.IOutOfMusicListenerImplementor (this);
		}

		/// <summary>
		/// PlayStarted, ProgressUpdate and SkipStatusChanged share one IPlayListenerImplementor,
		/// each with its own handler field. It is registered once through AddPlayListener.
		/// </summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.PlayStartedEventArgs> PlayStarted {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.IPlayListener, global::FM.Feed.Android.Playersdk.IPlayListenerImplementor>(
						ref weak_implementor_AddPlayListener,
						__CreateIPlayListenerImplementor,
						AddPlayListener,
						__h => __h.OnPlayStartedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.IPlayListener, global::FM.Feed.Android.Playersdk.IPlayListenerImplementor>(
						ref weak_implementor_AddPlayListener,
						global::FM.Feed.Android.Playersdk.IPlayListenerImplementor.__IsEmpty,
						__v => RemovePlayListener (__v),
						__h => __h.OnPlayStartedHandler -= value);
			}
		}
		
		/// <summary>
		/// Second event on the shared play implementor. Subscribing here after PlayStarted reuses
		/// the registered listener and makes no further Java call.
		/// </summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.ProgressUpdateEventArgs> ProgressUpdate {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.IPlayListener, global::FM.Feed.Android.Playersdk.IPlayListenerImplementor>(
						ref weak_implementor_AddPlayListener,
						__CreateIPlayListenerImplementor,
						AddPlayListener,
						__h => __h.OnProgressUpdateHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.IPlayListener, global::FM.Feed.Android.Playersdk.IPlayListenerImplementor>(
						ref weak_implementor_AddPlayListener,
						global::FM.Feed.Android.Playersdk.IPlayListenerImplementor.__IsEmpty,
						__v => RemovePlayListener (__v),
						__h => __h.OnProgressUpdateHandler -= value);
			}
		}
		
		/// <summary>
		/// Third event on the shared play implementor. RemovePlayListener runs only when this event
		/// and the other two together hold no handlers.
		/// </summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.SkipStatusChangedEventArgs> SkipStatusChanged {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.IPlayListener, global::FM.Feed.Android.Playersdk.IPlayListenerImplementor>(
						ref weak_implementor_AddPlayListener,
						__CreateIPlayListenerImplementor,
						AddPlayListener,
						__h => __h.OnSkipStatusChangedHandler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.IPlayListener, global::FM.Feed.Android.Playersdk.IPlayListenerImplementor>(
						ref weak_implementor_AddPlayListener,
						global::FM.Feed.Android.Playersdk.IPlayListenerImplementor.__IsEmpty,
						__v => RemovePlayListener (__v),
						__h => __h.OnSkipStatusChangedHandler -= value);
			}
		}
		
		/// <summary>
		/// Weak reference to the play implementor shared by the three play events.
		/// </summary>
		WeakReference weak_implementor_AddPlayListener;
		
		/// <summary>
		/// Factory for the play implementor, called when none of the three play events has a live
		/// implementor.
		/// </summary>
		global::FM.Feed.Android.Playersdk.IPlayListenerImplementor __CreateIPlayListenerImplementor ()
		{
			return new global::FM.Feed.Android.Playersdk.IPlayListenerImplementor (this);
		}

		/// <summary>
		/// Backed by an ISkipListenerImplementor registered through AddSkipListener.
		/// Skip(ISkipListener) sends its own listener and does not use this implementor.
		/// </summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.SkipEventArgs> SkipEvent {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.ISkipListener, global::FM.Feed.Android.Playersdk.ISkipListenerImplementor>(
						ref weak_implementor_AddSkipListener,
						__CreateISkipListenerImplementor,
						AddSkipListener,
						__h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.ISkipListener, global::FM.Feed.Android.Playersdk.ISkipListenerImplementor>(
						ref weak_implementor_AddSkipListener,
						global::FM.Feed.Android.Playersdk.ISkipListenerImplementor.__IsEmpty,
						__v => RemoveSkipListener (__v),
						__h => __h.Handler -= value);
			}
		}
		
		/// <summary>
		/// Weak reference to the skip implementor, used only by SkipEvent.
		/// </summary>
		WeakReference weak_implementor_AddSkipListener;
		
		/// <summary>
		/// Factory for the skip implementor.
		/// </summary>
		global::FM.Feed.Android.Playersdk.ISkipListenerImplementor __CreateISkipListenerImplementor ()
		{
			return new global::FM.Feed.Android.Playersdk.ISkipListenerImplementor (this);
		}

		/// <summary>
		/// Backed by an IStateListenerImplementor registered through AddStateListener and
		/// unregistered through RemoveStateListener when empty.
		/// </summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.StateEventArgs> StateEvent {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.IStateListener, global::FM.Feed.Android.Playersdk.IStateListenerImplementor>(
						ref weak_implementor_AddStateListener,
						__CreateIStateListenerImplementor,
						AddStateListener,
						__h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.IStateListener, global::FM.Feed.Android.Playersdk.IStateListenerImplementor>(
						ref weak_implementor_AddStateListener,
						global::FM.Feed.Android.Playersdk.IStateListenerImplementor.__IsEmpty,
						__v => RemoveStateListener (__v),
						__h => __h.Handler -= value);
			}
		}
		
		/// <summary>
		/// Weak reference to the state implementor, used only by StateEvent.
		/// </summary>
		WeakReference weak_implementor_AddStateListener;
		
		/// <summary>
		/// Factory for the state implementor.
		/// </summary>
		global::FM.Feed.Android.Playersdk.IStateListenerImplementor __CreateIStateListenerImplementor ()
		{
			return new global::FM.Feed.Android.Playersdk.IStateListenerImplementor (this);
		}

		/// <summary>
		/// Backed by an IStationChangedListenerImplementor registered through
		/// AddStationChangedListener and unregistered when its last handler goes.
		/// </summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.StationChangedEventArgs> StationChanged {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.IStationChangedListener, global::FM.Feed.Android.Playersdk.IStationChangedListenerImplementor>(
						ref weak_implementor_AddStationChangedListener,
						__CreateIStationChangedListenerImplementor,
						AddStationChangedListener,
						__h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.IStationChangedListener, global::FM.Feed.Android.Playersdk.IStationChangedListenerImplementor>(
						ref weak_implementor_AddStationChangedListener,
						global::FM.Feed.Android.Playersdk.IStationChangedListenerImplementor.__IsEmpty,
						__v => RemoveStationChangedListener (__v),
						__h => __h.Handler -= value);
			}
		}
		
		/// <summary>
		/// Weak reference to the station-changed implementor.
		/// </summary>
		WeakReference weak_implementor_AddStationChangedListener;
		
		/// <summary>
		/// Factory for the station-changed implementor.
		/// </summary>
		global::FM.Feed.Android.Playersdk.IStationChangedListenerImplementor __CreateIStationChangedListenerImplementor ()
		{
			return new global::FM.Feed.Android.Playersdk.IStationChangedListenerImplementor (this);
		}

		/// <summary>
		/// Backed by an IUnhandledErrorListenerImplementor registered through
		/// AddUnhandledErrorListener and unregistered when its last handler goes.
		/// </summary>
		public event global::System.EventHandler<global::FM.Feed.Android.Playersdk.UnhandledErrorEventArgs> UnhandledError {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.IUnhandledErrorListener, global::FM.Feed.Android.Playersdk.IUnhandledErrorListenerImplementor>(
						ref weak_implementor_AddUnhandledErrorListener,
						__CreateIUnhandledErrorListenerImplementor,
						AddUnhandledErrorListener,
						__h => __h.Handler += value);
			}
			remove {
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.IUnhandledErrorListener, global::FM.Feed.Android.Playersdk.IUnhandledErrorListenerImplementor>(
						ref weak_implementor_AddUnhandledErrorListener,
						global::FM.Feed.Android.Playersdk.IUnhandledErrorListenerImplementor.__IsEmpty,
						__v => RemoveUnhandledErrorListener (__v),
						__h => __h.Handler -= value);
			}
		}
		
		/// <summary>
		/// Weak reference to the unhandled-error implementor.
		/// </summary>
		WeakReference weak_implementor_AddUnhandledErrorListener;
		
		/// <summary>
		/// Factory for the unhandled-error implementor.
		/// </summary>
		global::FM.Feed.Android.Playersdk.IUnhandledErrorListenerImplementor __CreateIUnhandledErrorListenerImplementor ()
		{
			return new global::FM.Feed.Android.Playersdk.IUnhandledErrorListenerImplementor (this);
		}

		/// <summary>
		/// Unlike the other events, this one has no Add/Remove pair to call. Its implementor is
		/// installed by assigning MSessionUpdateListener, which calls the Java setter.
		/// </summary>
		public event global::System.EventHandler MSessionUpdate {
			add {
				global::Java.Interop.EventHelper.AddEventHandler<global::FM.Feed.Android.Playersdk.ISessionUpdateListener, global::FM.Feed.Android.Playersdk.ISessionUpdateListenerImplementor>(
						ref weak_implementor___SetMSessionUpdateListener,
						__CreateISessionUpdateListenerImplementor,
						(__v) => MSessionUpdateListener = __v,
						__h => __h.Handler += value);
			}
			remove {
				// When the last handler goes, null is assigned. That clears whatever listener the
				// Java object holds at that moment, even one set directly through
				// MSessionUpdateListener after this event was subscribed.
				global::Java.Interop.EventHelper.RemoveEventHandler<global::FM.Feed.Android.Playersdk.ISessionUpdateListener, global::FM.Feed.Android.Playersdk.ISessionUpdateListenerImplementor>(
						ref weak_implementor___SetMSessionUpdateListener,
						global::FM.Feed.Android.Playersdk.ISessionUpdateListenerImplementor.__IsEmpty,
						__v => MSessionUpdateListener = null,
						__h => __h.Handler -= value);
			}
		}
		
		/// <summary>
		/// Named after the setter it uses. It holds the session-update implementor weakly, like the
		/// other implementor fields.
		/// </summary>
		WeakReference weak_implementor___SetMSessionUpdateListener;
		
		/// <summary>
		/// Factory for the session-update implementor; it gives this player to the new object's
		/// constructor.
		/// </summary>
		global::FM.Feed.Android.Playersdk.ISessionUpdateListenerImplementor __CreateISessionUpdateListenerImplementor ()
		{
			return new global::FM.Feed.Android.Playersdk.ISessionUpdateListenerImplementor (this);
		}

		/// <summary>
		/// Java nested class FeedAudioPlayer$Builder. It is constructed with a context, token and
		/// secret, receives optional settings through chained Set* calls, and is turned into a
		/// player by Build.
		/// </summary>
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedAudioPlayer$Builder", DoNotGenerateAcw=true)]
		public sealed class Builder : global::Java.Lang.Object {

			/// <summary>
			/// Builder keeps its own member table, because its methods belong to a different Java
			/// class than the player's.
			/// </summary>
			internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/FeedAudioPlayer$Builder", typeof (Builder));

			/// <summary>
			/// Handle of the Java Builder class, hiding the base member like the player's
			/// class_ref.
			/// </summary>
			internal static new global::System.IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override global::System.IntPtr  ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			/// <summary>
			/// Wraps an existing Java builder, such as one returned by a Set* call.
			/// </summary>
			internal Builder (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Same two-step creation and string cleanup as the player's three-argument
			/// constructor: allocate, bind the handle, run the Java constructor, then free the
			/// strings in finally.
			/// </summary>
			[Register (".ctor", "(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)V", "")]
			public unsafe Builder (global::Android.Content.Context context, string token, string secret) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Returns early when a Java object is already bound, so no second Java builder is
				// created.
				if (Handle != IntPtr.Zero)
					return;

				var native_token = JNIEnv.NewString (token);
				var native_secret = JNIEnv.NewString (secret);
				try {
					var __args = stackalloc global::Java.Interop.JniArgumentValue [3];
					__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
					__args [1] = new JniArgumentValue (native_token);
					__args [2] = new JniArgumentValue (native_secret);
					var __r = _members.InstanceMethods.StartCreateInstance ("(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)V", GetType (), __args);
					// Binds the new Java builder before its Java constructor runs, taking over the
					// local reference.
					SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
					_members.InstanceMethods.FinishCreateInstance ("(Landroid/content/Context;Ljava/lang/String;Ljava/lang/String;)V", this, __args);
				} finally {
					// Frees both string references, whether or not the Java constructor threw.
					JNIEnv.DeleteLocalRef (native_token);
					JNIEnv.DeleteLocalRef (native_secret);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.Builder']/method[@name='getContext' and count(parameter)=0]"
			public unsafe global::Android.Content.Context Context {
				// Returns the Context that the Java builder holds, wrapped again on each read.
				[Register ("getContext", "()Landroid/content/Context;", "")]
				get {
					const string __id = "getContext.()Landroid/content/Context;";
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					return global::Java.Lang.Object.GetObject<global::Android.Content.Context> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.Builder']/method[@name='build' and count(parameter)=0]"
			[Register ("build", "()Lfm/feed/android/playersdk/FeedAudioPlayer;", "")]
			public unsafe global::FM.Feed.Android.Playersdk.FeedAudioPlayer Build ()
			{
				// The Java call returns a player, which GetObject wraps through the player's
				// internal (IntPtr, JniHandleOwnership) constructor rather than a public one, so
				// no second Java player is created.
				const string __id = "build.()Lfm/feed/android/playersdk/FeedAudioPlayer;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.Builder']/method[@name='setAvailabilityListener' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.AvailabilityListener']]"
			[Register ("setAvailabilityListener", "(Lfm/feed/android/playersdk/AvailabilityListener;)Lfm/feed/android/playersdk/FeedAudioPlayer$Builder;", "")]
			public unsafe global::FM.Feed.Android.Playersdk.FeedAudioPlayer.Builder SetAvailabilityListener (global::FM.Feed.Android.Playersdk.IAvailabilityListener availabilityListener)
			{
				// Each Set* call returns a Builder wrapped from whatever Java returns. Chaining
				// therefore works whether Java returns this builder or a different one.
				const string __id = "setAvailabilityListener.(Lfm/feed/android/playersdk/AvailabilityListener;)Lfm/feed/android/playersdk/FeedAudioPlayer$Builder;";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((availabilityListener == null) ? IntPtr.Zero : ((global::Java.Lang.Object) availabilityListener).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.Builder']/method[@name='setClientId' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setClientId", "(Ljava/lang/String;)Lfm/feed/android/playersdk/FeedAudioPlayer$Builder;", "")]
			public unsafe global::FM.Feed.Android.Playersdk.FeedAudioPlayer.Builder SetClientId (string clientId)
			{
				// The client-id string is freed in finally after the call, even though the return
				// happens inside try.
				const string __id = "setClientId.(Ljava/lang/String;)Lfm/feed/android/playersdk/FeedAudioPlayer$Builder;";
				var native_clientId = JNIEnv.NewString (clientId);
				try {
					var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_clientId);
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
					return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_clientId);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.Builder']/method[@name='setCreateNewClientId' and count(parameter)=1 and parameter[1][@type='boolean']]"
			[Register ("setCreateNewClientId", "(Z)Lfm/feed/android/playersdk/FeedAudioPlayer$Builder;", "")]
			public unsafe global::FM.Feed.Android.Playersdk.FeedAudioPlayer.Builder SetCreateNewClientId (bool createNewClientId)
			{
				// The boolean flag fills the single slot, matching the Z in the signature; the
				// returned builder allows further chaining.
				const string __id = "setCreateNewClientId.(Z)Lfm/feed/android/playersdk/FeedAudioPlayer$Builder;";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue (createNewClientId);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.Builder']/method[@name='setMockLocation' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.MockLocations']]"
			[Register ("setMockLocation", "(Lfm/feed/android/playersdk/MockLocations;)Lfm/feed/android/playersdk/FeedAudioPlayer$Builder;", "")]
			public unsafe global::FM.Feed.Android.Playersdk.FeedAudioPlayer.Builder SetMockLocation (global::FM.Feed.Android.Playersdk.MockLocations location)
			{
				// The value must be a Java.Lang.Object at run time for this cast to succeed. Null
				// is sent as Java null.
				const string __id = "setMockLocation.(Lfm/feed/android/playersdk/MockLocations;)Lfm/feed/android/playersdk/FeedAudioPlayer$Builder;";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((location == null) ? IntPtr.Zero : ((global::Java.Lang.Object) location).Handle);
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, __args);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.Builder> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Wraps the Java nested class FeedAudioPlayer$Companion. It has no public constructor
		/// here, so an instance only comes from a Java handle wrapped through the internal
		/// constructor.
		/// </summary>
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedAudioPlayer$Companion", DoNotGenerateAcw=true)]
		public sealed class Companion : global::Java.Lang.Object {

			/// <summary>
			/// The companion keeps its own member table, keyed to its own Java class.
			/// </summary>
			internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/FeedAudioPlayer$Companion", typeof (Companion));

			internal static new global::System.IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override global::System.IntPtr  ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			internal Companion (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.Companion']/method[@name='setBaseUrl' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("setBaseUrl", "(Ljava/lang/String;)V", "")]
			public unsafe void SetBaseUrl (string url)
			{
				// Instance call on the companion object, in contrast with
				// FeedAudioPlayer.SetBaseUrl, which calls the static method on the player class.
				const string __id = "setBaseUrl.(Ljava/lang/String;)V";
				var native_url = JNIEnv.NewString (url);
				try {
					var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_url);
					_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
				} finally {
					// Frees the URL string even if the Java call throws.
					JNIEnv.DeleteLocalRef (native_url);
				}
			}
		}

		/// <summary>
		/// Subclass of Android's ConnectivityManager.NetworkCallback that is tied to a player
		/// instance through its constructor. Enable and Disable each take a Context.
		/// </summary>
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedAudioPlayer$ConnectionStateMonitor", DoNotGenerateAcw=true)]
		public sealed class ConnectionStateMonitor : global::Android.Net.ConnectivityManager.NetworkCallback {

			/// <summary>
			/// Member table for the monitor's own Java class, separate from the player's.
			/// </summary>
			internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/FeedAudioPlayer$ConnectionStateMonitor", typeof (ConnectionStateMonitor));

			internal static new global::System.IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override global::System.IntPtr  ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			internal ConnectionStateMonitor (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.ConnectionStateMonitor']/constructor[@name='FeedAudioPlayer.ConnectionStateMonitor' and count(parameter)=1 and parameter[1][@type='fm.feed.android.playersdk.FeedAudioPlayer']]"
			[Register (".ctor", "(Lfm/feed/android/playersdk/FeedAudioPlayer;)V", "")]
			public unsafe ConnectionStateMonitor (global::FM.Feed.Android.Playersdk.FeedAudioPlayer __self) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				// Builds the constructor signature at run time from the JNI name of the enclosing
				// class, giving (L<player class>;)V. A Java inner class receives its outer
				// instance as a constructor argument, which is why __self is passed.
				string __id = "(L" + global::Android.Runtime.JNIEnv.GetJniName (GetType ().DeclaringType) + ";)V";

				// The signature string is built before this check, so it is computed even when an
				// existing Java object makes the constructor return early.
				if (Handle != IntPtr.Zero)
					return;

				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				// __self is passed as the outer player; null is sent as Java null.
				__args [0] = new JniArgumentValue ((__self == null) ? IntPtr.Zero : __self.Handle);
				// The key here is a local variable rather than a literal, but StartCreateInstance
				// and FinishCreateInstance still receive the same signature string.
				var __r = _members.InstanceMethods.StartCreateInstance (__id, GetType (), __args);
				SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
				_members.InstanceMethods.FinishCreateInstance (__id, this, __args);
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.ConnectionStateMonitor']/method[@name='disable' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("disable", "(Landroid/content/Context;)V", "")]
			public unsafe void Disable (global::Android.Content.Context context)
			{
				// Sends one Context and returns nothing; Enable below has the same shape.
				const string __id = "disable.(Landroid/content/Context;)V";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.ConnectionStateMonitor']/method[@name='enable' and count(parameter)=1 and parameter[1][@type='android.content.Context']]"
			[Register ("enable", "(Landroid/content/Context;)V", "")]
			public unsafe void Enable (global::Android.Content.Context context)
			{
				// Sends the Context to the Java enable method; a null context is sent as Java
				// null.
				const string __id = "enable.(Landroid/content/Context;)V";
				var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
				__args [0] = new JniArgumentValue ((context == null) ? IntPtr.Zero : ((global::Java.Lang.Object) context).Handle);
				_members.InstanceMethods.InvokeNonvirtualVoidMethod (__id, this, __args);
			}
		}

		/// <summary>
		/// Wraps a Java enum nested in the player class. Its constants appear as static properties,
		/// and ValueOf and Values provide name lookup and the full list.
		/// </summary>
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedAudioPlayer$IDSearchType", DoNotGenerateAcw=true)]
		public sealed class IDSearchType : global::Java.Lang.Enum {


			/// <summary>
			/// Member table for the enum's Java class, used by the static field reads and the
			/// static methods.
			/// </summary>
			internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/FeedAudioPlayer$IDSearchType", typeof (IDSearchType));

			internal static new global::System.IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override global::System.IntPtr  ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			internal IDSearchType (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Each read fetches the Java static field ARTIST again. The key combines the field
			/// name with its JNI type, which is the enum's own class.
			/// </summary>
			[global::Android.Runtime.Register ("ARTIST")]
			public static global::FM.Feed.Android.Playersdk.FeedAudioPlayer.IDSearchType Artist {
				get { return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.IDSearchType> (_members.StaticFields.GetObjectValue ("ARTIST.Lfm/feed/android/playersdk/FeedAudioPlayer$IDSearchType;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("PLAYLIST")]
			public static global::FM.Feed.Android.Playersdk.FeedAudioPlayer.IDSearchType Playlist {
				get { return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.IDSearchType> (_members.StaticFields.GetObjectValue ("PLAYLIST.Lfm/feed/android/playersdk/FeedAudioPlayer$IDSearchType;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("RELEASE")]
			public static global::FM.Feed.Android.Playersdk.FeedAudioPlayer.IDSearchType Release {
				get { return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.IDSearchType> (_members.StaticFields.GetObjectValue ("RELEASE.Lfm/feed/android/playersdk/FeedAudioPlayer$IDSearchType;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("STATION")]
			public static global::FM.Feed.Android.Playersdk.FeedAudioPlayer.IDSearchType Station {
				get { return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.IDSearchType> (_members.StaticFields.GetObjectValue ("STATION.Lfm/feed/android/playersdk/FeedAudioPlayer$IDSearchType;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.IDSearchType']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lfm/feed/android/playersdk/FeedAudioPlayer$IDSearchType;", "")]
			public static unsafe global::FM.Feed.Android.Playersdk.FeedAudioPlayer.IDSearchType ValueOf (string p0)
			{
				// Java's valueOf matches the exact constant name: "ARTIST" finds Artist, while
				// "Artist" or an unknown name makes Java throw IllegalArgumentException, which
				// reaches the caller as a managed exception.
				const string __id = "valueOf.(Ljava/lang/String;)Lfm/feed/android/playersdk/FeedAudioPlayer$IDSearchType;";
				var native_p0 = JNIEnv.NewString (p0);
				try {
					var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_p0);
					// A static call needs no instance, only the enum class cached in _members.
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.IDSearchType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.IDSearchType']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lfm/feed/android/playersdk/FeedAudioPlayer$IDSearchType;", "")]
			public static unsafe global::FM.Feed.Android.Playersdk.FeedAudioPlayer.IDSearchType[] Values ()
			{
				const string __id = "values.()[Lfm/feed/android/playersdk/FeedAudioPlayer$IDSearchType;";
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				// JNIEnv.GetArray builds a managed array from the returned Java array and frees
				// the local reference. Passing the element type makes each element come back as an
				// IDSearchType.
				return (global::FM.Feed.Android.Playersdk.FeedAudioPlayer.IDSearchType[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::FM.Feed.Android.Playersdk.FeedAudioPlayer.IDSearchType));
			}
		}

		/// <summary>
		/// Java enum with two constants exposed here, OnDemand and Station; it uses the same lookup
		/// pattern as IDSearchType.
		/// </summary>
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedAudioPlayer$MusicSource", DoNotGenerateAcw=true)]
		public sealed class MusicSource : global::Java.Lang.Enum {


			internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/FeedAudioPlayer$MusicSource", typeof (MusicSource));

			internal static new global::System.IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override global::System.IntPtr  ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			internal MusicSource (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// The key string maps the C# name OnDemand to the Java field ON_DEMAND, so ValueOf
			/// needs "ON_DEMAND", not "OnDemand".
			/// </summary>
			[global::Android.Runtime.Register ("ON_DEMAND")]
			public static global::FM.Feed.Android.Playersdk.FeedAudioPlayer.MusicSource OnDemand {
				get { return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.MusicSource> (_members.StaticFields.GetObjectValue ("ON_DEMAND.Lfm/feed/android/playersdk/FeedAudioPlayer$MusicSource;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("STATION")]
			public static global::FM.Feed.Android.Playersdk.FeedAudioPlayer.MusicSource Station {
				get { return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.MusicSource> (_members.StaticFields.GetObjectValue ("STATION.Lfm/feed/android/playersdk/FeedAudioPlayer$MusicSource;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.MusicSource']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lfm/feed/android/playersdk/FeedAudioPlayer$MusicSource;", "")]
			public static unsafe global::FM.Feed.Android.Playersdk.FeedAudioPlayer.MusicSource ValueOf (string p0)
			{
				// Name lookup through Java's valueOf; the string reference is freed in finally
				// even when Java throws.
				const string __id = "valueOf.(Ljava/lang/String;)Lfm/feed/android/playersdk/FeedAudioPlayer$MusicSource;";
				var native_p0 = JNIEnv.NewString (p0);
				try {
					var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_p0);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.MusicSource> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.MusicSource']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lfm/feed/android/playersdk/FeedAudioPlayer$MusicSource;", "")]
			public static unsafe global::FM.Feed.Android.Playersdk.FeedAudioPlayer.MusicSource[] Values ()
			{
				const string __id = "values.()[Lfm/feed/android/playersdk/FeedAudioPlayer$MusicSource;";
				// Returns the Java constants as a managed MusicSource array.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return (global::FM.Feed.Android.Playersdk.FeedAudioPlayer.MusicSource[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::FM.Feed.Android.Playersdk.FeedAudioPlayer.MusicSource));
			}
		}

		/// <summary>
		/// Six constants are exposed here. SearchType shares four names with IDSearchType and adds
		/// ALL and TRACK, but the two are separate Java classes, so a value of one cannot stand for
		/// the other.
		/// </summary>
		[global::Android.Runtime.Register ("fm/feed/android/playersdk/FeedAudioPlayer$SearchType", DoNotGenerateAcw=true)]
		public sealed class SearchType : global::Java.Lang.Enum {


			internal static readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/FeedAudioPlayer$SearchType", typeof (SearchType));

			internal static new global::System.IntPtr class_ref {
				get {
					return _members.JniPeerType.PeerReference.Handle;
				}
			}

			public override global::Java.Interop.JniPeerMembers JniPeerMembers {
				get { return _members; }
			}

			protected override global::System.IntPtr  ThresholdClass {
				get { return _members.JniPeerType.PeerReference.Handle; }
			}

			protected override global::System.Type ThresholdType {
				get { return _members.ManagedPeerType; }
			}

			internal SearchType (global::System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Reads the Java static field ALL; like the other constants, it is fetched again on
			/// each access.
			/// </summary>
			[global::Android.Runtime.Register ("ALL")]
			public static global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType All {
				get { return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType> (_members.StaticFields.GetObjectValue ("ALL.Lfm/feed/android/playersdk/FeedAudioPlayer$SearchType;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("ARTIST")]
			public static global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType Artist {
				get { return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType> (_members.StaticFields.GetObjectValue ("ARTIST.Lfm/feed/android/playersdk/FeedAudioPlayer$SearchType;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("PLAYLIST")]
			public static global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType Playlist {
				get { return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType> (_members.StaticFields.GetObjectValue ("PLAYLIST.Lfm/feed/android/playersdk/FeedAudioPlayer$SearchType;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("RELEASE")]
			public static global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType Release {
				get { return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType> (_members.StaticFields.GetObjectValue ("RELEASE.Lfm/feed/android/playersdk/FeedAudioPlayer$SearchType;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			[global::Android.Runtime.Register ("STATION")]
			public static global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType Station {
				get { return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType> (_members.StaticFields.GetObjectValue ("STATION.Lfm/feed/android/playersdk/FeedAudioPlayer$SearchType;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			/// <summary>
			/// Maps the C# name Track to the Java field TRACK.
			/// </summary>
			[global::Android.Runtime.Register ("TRACK")]
			public static global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType Track {
				get { return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType> (_members.StaticFields.GetObjectValue ("TRACK.Lfm/feed/android/playersdk/FeedAudioPlayer$SearchType;").Handle, JniHandleOwnership.TransferLocalRef); }
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.SearchType']/method[@name='valueOf' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
			[Register ("valueOf", "(Ljava/lang/String;)Lfm/feed/android/playersdk/FeedAudioPlayer$SearchType;", "")]
			public static unsafe global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType ValueOf (string p0)
			{
				// Exact-name lookup, so "TRACK" succeeds and "Track" makes Java throw.
				const string __id = "valueOf.(Ljava/lang/String;)Lfm/feed/android/playersdk/FeedAudioPlayer$SearchType;";
				var native_p0 = JNIEnv.NewString (p0);
				try {
					var __args = stackalloc global::Java.Interop.JniArgumentValue [1];
					__args [0] = new JniArgumentValue (native_p0);
					var __rm = _members.StaticMethods.InvokeObjectMethod (__id, __args);
					return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='FeedAudioPlayer.SearchType']/method[@name='values' and count(parameter)=0]"
			[Register ("values", "()[Lfm/feed/android/playersdk/FeedAudioPlayer$SearchType;", "")]
			public static unsafe global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType[] Values ()
			{
				const string __id = "values.()[Lfm/feed/android/playersdk/FeedAudioPlayer$SearchType;";
				// Static call returning every SearchType constant; GetArray wraps each element and
				// frees the array reference.
				var __rm = _members.StaticMethods.InvokeObjectMethod (__id, null);
				return (global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType[]) JNIEnv.GetArray (__rm.Handle, JniHandleOwnership.TransferLocalRef, typeof (global::FM.Feed.Android.Playersdk.FeedAudioPlayer.SearchType));
			}
		}
	}
}
