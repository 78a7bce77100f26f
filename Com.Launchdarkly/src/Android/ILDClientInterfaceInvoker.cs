/*
 * Wraps a Java object that implements com.launchdarkly.android.LDClientInterface and
 * java.io.Closeable so managed code can use it as an ILDClientInterface, forwarding each C# member
 * to the matching Java method over JNI. For an outbound call, the member looks up a method ID
 * against class_ref the first time it is needed and caches it in an instance id_ field. It then
 * turns strings and wrapper objects into JNI handles, invokes the method and wraps the local
 * reference that comes back. Inbound, each static n_ method takes a JNIEnv pointer and a receiver
 * handle, resolves the receiver to its managed ILDClientInterface, converts the arguments and
 * calls the C# member; the matching Get...Handler builds that callback delegate once and keeps it
 * in a static cb_ field. The constructor must run first, because it validates the handle and
 * creates the class reference every lookup uses, and Dispose releases that reference.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;
using Java.Util;

namespace Com.Launchdarkly.Android {
    /// <summary>
    /// Binds this type to the JNI name of the Java interface. DoNotGenerateAcw means no Java-side
    /// wrapper class is produced for this managed type, so it only wraps Java instances that
    /// already exist.
    /// </summary>
    [global::Android.Runtime.RegisterAttribute ("com/launchdarkly/android/LDClientInterface", DoNotGenerateAcw=true)]
    internal class ILDClientInterfaceInvoker : global::Java.Lang.Object, ILDClientInterface, global::Java.IO.ICloseable {
        /// <summary>
        /// Global reference to the runtime class of the wrapped Java object, set in the constructor
        /// and released in Dispose. Every GetMethodID below resolves against it, so method IDs come
        /// from the object's concrete class rather than from the interface.
        /// </summary>
        global::System.IntPtr class_ref;
        /// <summary>
        /// Each static cb_ field caches the delegate built by its Get...Handler and is shared by
        /// all instances. It stays null until that handler is first asked for.
        /// </summary>
        static global::System.Delegate cb_getConnectionInformation;
        /// <summary>
        /// Each instance id_ field caches one JNI method ID. IntPtr.Zero means the ID has not been
        /// looked up yet; the first call of the matching member fills it, and later calls on the
        /// same instance skip the lookup.
        /// </summary>
        global::System.IntPtr id_getConnectionInformation;
        static global::System.Delegate cb_isDisableBackgroundPolling;
        global::System.IntPtr id_isDisableBackgroundPolling;
        static global::System.Delegate cb_isInitialized;
        global::System.IntPtr id_isInitialized;
        static global::System.Delegate cb_isOffline;
        global::System.IntPtr id_isOffline;
        static global::System.Delegate cb_getVersion;
        global::System.IntPtr id_getVersion;
        static global::System.Delegate cb_allFlags;
        global::System.IntPtr id_allFlags;
        /// <summary>
        /// The field names spell out the JNI parameter types, here a String and a Boolean, so
        /// methods with the same name but different argument types would each get their own cache
        /// slot.
        /// </summary>
        static global::System.Delegate cb_boolVariation_Ljava_lang_String_Ljava_lang_Boolean_;
        global::System.IntPtr id_boolVariation_Ljava_lang_String_Ljava_lang_Boolean_;
        static global::System.Delegate cb_boolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_;
        global::System.IntPtr id_boolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_;
        static global::System.Delegate cb_floatVariation_Ljava_lang_String_Ljava_lang_Float_;
        global::System.IntPtr id_floatVariation_Ljava_lang_String_Ljava_lang_Float_;
        static global::System.Delegate cb_floatVariationDetail_Ljava_lang_String_Ljava_lang_Float_;
        global::System.IntPtr id_floatVariationDetail_Ljava_lang_String_Ljava_lang_Float_;
        static global::System.Delegate cb_flush;
        global::System.IntPtr id_flush;
        static global::System.Delegate cb_identify_Lcom_launchdarkly_android_LDUser_;
        global::System.IntPtr id_identify_Lcom_launchdarkly_android_LDUser_;
        static global::System.Delegate cb_intVariation_Ljava_lang_String_Ljava_lang_Integer_;
        global::System.IntPtr id_intVariation_Ljava_lang_String_Ljava_lang_Integer_;
        static global::System.Delegate cb_intVariationDetail_Ljava_lang_String_Ljava_lang_Integer_;
        global::System.IntPtr id_intVariationDetail_Ljava_lang_String_Ljava_lang_Integer_;
        static global::System.Delegate cb_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
        global::System.IntPtr id_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
        static global::System.Delegate cb_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
        global::System.IntPtr id_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
        static global::System.Delegate cb_registerStatusListener_Lcom_launchdarkly_android_LDStatusListener_;
        global::System.IntPtr id_registerStatusListener_Lcom_launchdarkly_android_LDStatusListener_;
        static global::System.Delegate cb_setOffline;
        global::System.IntPtr id_setOffline;
        static global::System.Delegate cb_setOnline;
        global::System.IntPtr id_setOnline;
        static global::System.Delegate cb_stringVariation_Ljava_lang_String_Ljava_lang_String_;
        global::System.IntPtr id_stringVariation_Ljava_lang_String_Ljava_lang_String_;
        static global::System.Delegate cb_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_;
        global::System.IntPtr id_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_;
        static global::System.Delegate cb_track_Ljava_lang_String_;
        global::System.IntPtr id_track_Ljava_lang_String_;
        static global::System.Delegate cb_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
        global::System.IntPtr id_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
        static global::System.Delegate cb_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
        global::System.IntPtr id_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
        static global::System.Delegate cb_unregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_;
        global::System.IntPtr id_unregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_;
        /// <summary>
        /// Close comes from java.io.Closeable, not from the client interface, which is why this
        /// type also implements ICloseable.
        /// </summary>
        static global::System.Delegate cb_close;
        global::System.IntPtr id_close;
        /// <summary>
        /// Handle of the LDClientInterface type as resolved through _members. Validate tests
        /// instances against this interface handle, while class_ref holds the object's concrete
        /// class.
        /// </summary>
        static IntPtr java_class_ref {
            get {
                return _members.JniPeerType.PeerReference.Handle;
            }
        }
        /// <summary>
        /// Hands the shared peer-member table to the Java.Lang.Object base class for the lookups it
        /// performs itself.
        /// </summary>
        public override global::Java.Interop.JniPeerMembers JniPeerMembers {
            get { return _members; }
        }
        /// <summary>
        /// Reports the concrete runtime class held in class_ref to the base class as this peer's
        /// threshold class.
        /// </summary>
        protected override IntPtr ThresholdClass {
            get { return class_ref; }
        }
        /// <summary>
        /// Reports the managed type registered in _members, ILDClientInterfaceInvoker, as the
        /// threshold type that goes with ThresholdClass.
        /// </summary>
        protected override global::System.Type ThresholdType {
            get { return _members.ManagedPeerType; }
        }
        /// <summary>
        /// Resolves a raw handle to an ILDClientInterface through Java.Lang.Object.GetObject. The
        /// transfer value decides whether the caller's reference passes to the resulting wrapper or
        /// stays with the caller.
        /// </summary>
        public static ILDClientInterface GetObject (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer)
        {
            return global::Java.Lang.Object.GetObject<ILDClientInterface> (handle, transfer);
        }
        /// <summary>
        /// Runs as the argument to the base constructor, so an unsuitable handle is rejected before
        /// any wrapper state exists and before class_ref is created.
        /// </summary>
        static IntPtr Validate (IntPtr handle)
        {
            // IsInstanceOf accepts any Java object whose class implements LDClientInterface. For
            // any other object the exception message names that object's actual Java class next to
            // the expected interface name.
            if (!global::Android.Runtime.JNIEnv.IsInstanceOf (handle, java_class_ref))
                throw new InvalidCastException (string.Format (
                            "Unable to convert instance of type '{0}' to type '{1}'.",
                            global::Android.Runtime.JNIEnv.GetClassNameFromInstance (handle),
                            "com.launchdarkly.android.LDClientInterface"));
            // Returns the handle unchanged so the check can sit inline in the constructor's
            // base(...) call.
            return handle;
        }
        /// <summary>
        /// Releases the global class reference first, then lets the base class release the handle
        /// of the Java object itself.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            // Guards against a second delete: after the first Dispose the field is IntPtr.Zero, so
            // a repeated Dispose skips the JNI call.
            if (class_ref != IntPtr.Zero)
                global::Android.Runtime.JNIEnv.DeleteGlobalRef (class_ref);
            class_ref = IntPtr.Zero;
            // The base call releases the reference to the wrapped object. Cached method IDs are
            // not references, so they need no release.
            base.Dispose (disposing);
        }
        /// <summary>
        /// Validation has already run through the base argument, so the body only needs a working
        /// handle to ask for the object's class.
        /// </summary>
        public ILDClientInterfaceInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (Validate (handle), transfer)
        {
            // GetObjectClass returns a local reference, which is only valid until the current JNI
            // frame returns.
            IntPtr local_ref = global::Android.Runtime.JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
            // Promoted to a global reference so it stays usable in later calls and on other
            // threads for the whole life of this wrapper.
            class_ref = global::Android.Runtime.JNIEnv.NewGlobalRef (local_ref);
            // Once the global reference exists the local one is no longer needed, and deleting it
            // right away keeps it from taking a slot in the JNI local reference table.
            global::Android.Runtime.JNIEnv.DeleteLocalRef (local_ref);
        }
        /// <summary>
        /// Builds the delegate for n_GetConnectionInformation on the first request and returns that
        /// same instance afterwards. JNINativeWrapper.CreateDelegate wraps the static method so it
        /// can serve as a native callback.
        /// </summary>
        static Delegate GetGetConnectionInformationHandler ()
        {
            if (cb_getConnectionInformation == null)
                cb_getConnectionInformation = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetConnectionInformation);
            return cb_getConnectionInformation;
        }
        /// <summary>
        /// Callback shape used by every n_ method: jnienv is the JNI environment pointer,
        /// native__this is the Java receiver, and the return value is a JNI object handle.
        /// </summary>
        static IntPtr n_GetConnectionInformation (IntPtr jnienv, IntPtr native__this)
        {
            // DoNotTransfer because the receiver handle belongs to the calling JNI frame, so the
            // wrapper must neither take it over nor delete it.
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // ToLocalJniHandle returns a new local reference to the Java peer of the managed
            // result, and that reference is handed to the Java caller.
            return JNIEnv.ToLocalJniHandle (__this.ConnectionInformation);
        }
        /// <summary>
        /// Calls getConnectionInformation() on every read. Only the method ID is cached, so each
        /// read reflects the Java object's current answer.
        /// </summary>
        public IConnectionInformation ConnectionInformation {
            get {
                // The descriptor means no arguments and an object result of class
                // ConnectionInformation. If it does not match the Java method exactly, the lookup
                // fails.
                if (id_getConnectionInformation == IntPtr.Zero)
                    id_getConnectionInformation = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "getConnectionInformation", "()Lcom/launchdarkly/android/ConnectionInformation;");
                // TransferLocalRef passes the local reference returned by CallObjectMethod to the
                // new wrapper, which then owns and releases it.
                return global::Java.Lang.Object.GetObject<IConnectionInformation>(global::Android.Runtime.JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getConnectionInformation), JniHandleOwnership.TransferLocalRef);
            }
        }
        /// <summary>
        /// Same pattern of a lazily built delegate shared across instances, here for
        /// n_IsDisableBackgroundPolling, whose delegate returns a bool instead of a handle.
        /// </summary>
        static Delegate GetIsDisableBackgroundPollingHandler ()
        {
            if (cb_isDisableBackgroundPolling == null)
                cb_isDisableBackgroundPolling = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsDisableBackgroundPolling);
            return cb_isDisableBackgroundPolling;
        }
        /// <summary>
        /// A primitive boolean crosses JNI by value, so unlike the object-returning callbacks there
        /// is no handle to create for the result.
        /// </summary>
        static bool n_IsDisableBackgroundPolling (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsDisableBackgroundPolling;
        }
        /// <summary>
        /// Reads isDisableBackgroundPolling() afresh on every access; no managed copy of the value
        /// is kept.
        /// </summary>
        public bool IsDisableBackgroundPolling {
            get {
                if (id_isDisableBackgroundPolling == IntPtr.Zero)
                    id_isDisableBackgroundPolling = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "isDisableBackgroundPolling", "()Z");
                // The descriptor "()Z" selects a method with no arguments that returns a primitive
                // boolean, so CallBooleanMethod yields a bool directly with no reference to free.
                return global::Android.Runtime.JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isDisableBackgroundPolling);
            }
        }
        /// <summary>
        /// Delegate for n_IsInitialized, created on the first request and reused afterwards.
        /// </summary>
        static Delegate GetIsInitializedHandler ()
        {
            if (cb_isInitialized == null)
                cb_isInitialized = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsInitialized);
            return cb_isInitialized;
        }
        /// <summary>
        /// Reads IsInitialized from the managed implementation bound to native__this and returns it
        /// as a JNI boolean.
        /// </summary>
        static bool n_IsInitialized (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsInitialized;
        }
        /// <summary>
        /// Calls isInitialized() with the cached ID on every read; the answer is not stored on the
        /// managed side, so it can change between reads.
        /// </summary>
        public bool IsInitialized {
            get {
                if (id_isInitialized == IntPtr.Zero)
                    id_isInitialized = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "isInitialized", "()Z");
                return global::Android.Runtime.JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isInitialized);
            }
        }
        /// <summary>
        /// Delegate for n_IsOffline, created once and kept in cb_isOffline.
        /// </summary>
        static Delegate GetIsOfflineHandler ()
        {
            if (cb_isOffline == null)
                cb_isOffline = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_IsOffline);
            return cb_isOffline;
        }
        /// <summary>
        /// Passes the IsOffline value of the managed object resolved from native__this back to the
        /// Java caller.
        /// </summary>
        static bool n_IsOffline (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.IsOffline;
        }
        /// <summary>
        /// Reads the Java-side offline state through isOffline() on each access. SetOffline and
        /// SetOnline below issue the Java calls named for changing it.
        /// </summary>
        public bool IsOffline {
            get {
                if (id_isOffline == IntPtr.Zero)
                    id_isOffline = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "isOffline", "()Z");
                return global::Android.Runtime.JNIEnv.CallBooleanMethod (((global::Java.Lang.Object) this).Handle, id_isOffline);
            }
        }
        /// <summary>
        /// Delegate for n_GetVersion. Its result is a handle to a new Java string rather than to a
        /// wrapped object.
        /// </summary>
        static Delegate GetGetVersionHandler ()
        {
            if (cb_getVersion == null)
                cb_getVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetVersion);
            return cb_getVersion;
        }
        /// <summary>
        /// Lets a Java caller read Version from the managed implementation.
        /// </summary>
        static IntPtr n_GetVersion (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // NewString copies the .NET string into a new Java string and returns that string's
            // local reference as the result.
            return JNIEnv.NewString (__this.Version);
        }
        /// <summary>
        /// Calls getVersion() and converts the Java string into a .NET string on every access.
        /// </summary>
        public string Version {
            get {
                if (id_getVersion == IntPtr.Zero)
                    id_getVersion = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "getVersion", "()Ljava/lang/String;");
                // GetString with TransferLocalRef copies the characters and then frees the
                // returned local reference, so no Java string reference outlives the getter.
                return JNIEnv.GetString (global::Android.Runtime.JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_getVersion), JniHandleOwnership.TransferLocalRef);
            }
        }
        /// <summary>
        /// Delegate for n_AllFlags, built once and kept in cb_allFlags.
        /// </summary>
        static Delegate GetAllFlagsHandler ()
        {
            if (cb_allFlags == null)
                cb_allFlags = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_AllFlags);
            return cb_allFlags;
        }
        /// <summary>
        /// Inbound path for allFlags: the managed dictionary has to be turned into a java.util.Map
        /// handle before Java can use it.
        /// </summary>
        static IntPtr n_AllFlags (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // JavaDictionary.ToLocalJniHandle converts the IDictionary<string, object> into a Map
            // and returns it as a local reference.
            return global::Android.Runtime.JavaDictionary<string, object>.ToLocalJniHandle (__this.AllFlags ());
        }
        /// <summary>
        /// Returns the Map from allFlags() as an IDictionary with string keys and object values.
        /// </summary>
        public IDictionary<string,object> AllFlags()
        {
            // The descriptor "()Ljava/util/Map;" names a raw Map. The string keys and object
            // values come only from the JavaDictionary<string, object> used to wrap it.
            if (id_allFlags == IntPtr.Zero)
                id_allFlags = JNIEnv.GetMethodID(class_ref, "allFlags", "()Ljava/util/Map;");
            // FromJniHandle wraps the returned Map handle, and TransferLocalRef lets the wrapper
            // take over that local reference.
            return global::Android.Runtime.JavaDictionary<string, object>.FromJniHandle(JNIEnv.CallObjectMethod(((global::Java.Lang.Object) this).Handle, id_allFlags), JniHandleOwnership.TransferLocalRef);
        }
        /// <summary>
        /// Delegate for n_BoolVariation. Its four handles are the environment, the receiver and the
        /// two arguments, and its result is a handle.
        /// </summary>
        static Delegate GetBoolVariation_Ljava_lang_String_Ljava_lang_Boolean_Handler ()
        {
            if (cb_boolVariation_Ljava_lang_String_Ljava_lang_Boolean_ == null)
                cb_boolVariation_Ljava_lang_String_Ljava_lang_Boolean_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_BoolVariation_Ljava_lang_String_Ljava_lang_Boolean_);
            return cb_boolVariation_Ljava_lang_String_Ljava_lang_Boolean_;
        }
        /// <summary>
        /// Inbound path for boolVariation. Both arguments arrive as handles owned by the calling
        /// frame, so neither is deleted here.
        /// </summary>
        static IntPtr n_BoolVariation_Ljava_lang_String_Ljava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Copies the Java string argument into a .NET string; DoNotTransfer leaves the handle
            // with the caller.
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // Keeps the default as a Java.Lang.Boolean object rather than a bool, so a Java null
            // default reaches the managed method as null.
            global::Java.Lang.Boolean p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (native_p1, JniHandleOwnership.DoNotTransfer);
            // The managed result is a Java.Lang.Boolean object, so it goes back as a new local
            // reference rather than as a primitive.
            IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.BoolVariation (p0, p1));
            return __ret;
        }
        /// <summary>
        /// Calls boolVariation(String, Boolean) on the Java object. Both the default p1 and the
        /// result are boxed Java Booleans, not C# bool values.
        /// </summary>
        public unsafe global::Java.Lang.Boolean BoolVariation (string p0, global::Java.Lang.Boolean p1)
        {
            // The descriptor reads as a String parameter and a Boolean parameter returning a
            // Boolean object, and it must match the Java method exactly.
            if (id_boolVariation_Ljava_lang_String_Ljava_lang_Boolean_ == IntPtr.Zero)
                id_boolVariation_Ljava_lang_String_Ljava_lang_Boolean_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "boolVariation", "(Ljava/lang/String;Ljava/lang/Boolean;)Ljava/lang/Boolean;");
            // The key becomes a new Java string whose local reference this method owns and has to
            // delete.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            // stackalloc puts the two-entry argument array on the stack. It lives until the method
            // returns, which is after the JNI call that reads it.
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            // A null p1 is sent as IntPtr.Zero, which Java receives as null. Otherwise the
            // existing handle of p1 is passed without creating a new reference.
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            // Example: BoolVariation("k", Boolean.True) creates a Java string for "k", passes it
            // along with the handle of True, and wraps the Boolean reference Java returns.
            // TransferLocalRef makes that wrapper its owner.
            global::Java.Lang.Boolean __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (JNIEnv.CallObjectMethod(((global::Java.Lang.Object) this).Handle, id_boolVariation_Ljava_lang_String_Ljava_lang_Boolean_, __args), JniHandleOwnership.TransferLocalRef);
            // Deleted only after the call, because Java reads the string during it. The result
            // wrapper does not depend on this argument.
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }
        /// <summary>
        /// Delegate for n_BoolVariationDetail, with the same four-handle shape as the plain boolean
        /// variant.
        /// </summary>
        static Delegate GetBoolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_Handler ()
        {
            if (cb_boolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_ == null)
                cb_boolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_BoolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_);
            return cb_boolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_;
        }
        /// <summary>
        /// Works like the boolVariation callback, except that the managed result is an
        /// EvaluationDetail returned as a local reference.
        /// </summary>
        static IntPtr n_BoolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            global::Java.Lang.Boolean p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Boolean> (native_p1, JniHandleOwnership.DoNotTransfer);
            IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.BoolVariationDetail (p0, p1));
            return __ret;
        }
        /// <summary>
        /// Marshals the arguments exactly as BoolVariation does, but calls boolVariationDetail and
        /// wraps the result as an EvaluationDetail instead of a Boolean.
        /// </summary>
        public unsafe EvaluationDetail BoolVariationDetail (string p0, global::Java.Lang.Boolean p1)
        {
            // The result type in this descriptor is com/launchdarkly/android/EvaluationDetail,
            // which GetObject below wraps as the managed EvaluationDetail.
            if (id_boolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_ == IntPtr.Zero)
                id_boolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "boolVariationDetail", "(Ljava/lang/String;Ljava/lang/Boolean;)Lcom/launchdarkly/android/EvaluationDetail;");
            // Only the key is created as a new reference here, so it is the only reference this
            // method deletes.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            // A null default crosses as a Java null; a non-null default reuses the handle of its
            // existing wrapper.
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            // The returned detail reference is owned by the new EvaluationDetail wrapper from here
            // on.
            EvaluationDetail __ret = global::Java.Lang.Object.GetObject<EvaluationDetail> (JNIEnv.CallObjectMethod(((global::Java.Lang.Object) this).Handle, id_boolVariationDetail_Ljava_lang_String_Ljava_lang_Boolean_, __args), JniHandleOwnership.TransferLocalRef);
            // The key string is freed once Java has returned from the call.
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }
        /// <summary>
        /// Delegate for n_FloatVariation, created on the first request.
        /// </summary>
        static Delegate GetFloatVariation_Ljava_lang_String_Ljava_lang_Float_Handler ()
        {
            if (cb_floatVariation_Ljava_lang_String_Ljava_lang_Float_ == null)
                cb_floatVariation_Ljava_lang_String_Ljava_lang_Float_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_FloatVariation_Ljava_lang_String_Ljava_lang_Float_);
            return cb_floatVariation_Ljava_lang_String_Ljava_lang_Float_;
        }
        /// <summary>
        /// Inbound floatVariation: the key is converted to a .NET string and the default stays a
        /// Java Float object.
        /// </summary>
        static IntPtr n_FloatVariation_Ljava_lang_String_Ljava_lang_Float_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // The default stays a Java.Lang.Float wrapper rather than a float, so a Java null
            // default is not forced into a number.
            global::Java.Lang.Float p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Float> (native_p1, JniHandleOwnership.DoNotTransfer);
            // Returns the peer of the managed Float result as a new local reference for the Java
            // caller.
            IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.FloatVariation (p0, p1));
            return __ret;
        }
        /// <summary>
        /// Calls floatVariation(String, Float). Like the Boolean variant, the default and the
        /// result are boxed Java Floats, and null is allowed for the default.
        /// </summary>
        public unsafe global::Java.Lang.Float FloatVariation (string p0, global::Java.Lang.Float p1)
        {
            // The descriptor has a String and a Float parameter and a Float object result,
            // matching the Java method's boxed types.
            if (id_floatVariation_Ljava_lang_String_Ljava_lang_Float_ == IntPtr.Zero)
                id_floatVariation_Ljava_lang_String_Ljava_lang_Float_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "floatVariation", "(Ljava/lang/String;Ljava/lang/Float;)Ljava/lang/Float;");
            // A new Java string for the key, owned by this method until the DeleteLocalRef after
            // the call.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            // IntPtr.Zero stands in for a null default; otherwise the Float's own handle is
            // passed.
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            // The returned Float reference goes to the new wrapper through TransferLocalRef.
            global::Java.Lang.Float __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.Float> (JNIEnv.CallObjectMethod(((global::Java.Lang.Object) this).Handle, id_floatVariation_Ljava_lang_String_Ljava_lang_Float_, __args), JniHandleOwnership.TransferLocalRef);
            // Frees the key string after the call, and not before, because Java reads it during
            // the call.
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }
        /// <summary>
        /// Delegate for n_FloatVariationDetail, cached after the first build.
        /// </summary>
        static Delegate GetFloatVariationDetail_Ljava_lang_String_Ljava_lang_Float_Handler ()
        {
            if (cb_floatVariationDetail_Ljava_lang_String_Ljava_lang_Float_ == null)
                cb_floatVariationDetail_Ljava_lang_String_Ljava_lang_Float_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_FloatVariationDetail_Ljava_lang_String_Ljava_lang_Float_);
            return cb_floatVariationDetail_Ljava_lang_String_Ljava_lang_Float_;
        }
        /// <summary>
        /// Inbound floatVariationDetail: same conversions as the floatVariation callback, with an
        /// EvaluationDetail result.
        /// </summary>
        static IntPtr n_FloatVariationDetail_Ljava_lang_String_Ljava_lang_Float_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            global::Java.Lang.Float p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Float> (native_p1, JniHandleOwnership.DoNotTransfer);
            // The managed EvaluationDetail goes back as a new local reference.
            IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.FloatVariationDetail (p0, p1));
            return __ret;
        }
        /// <summary>
        /// Calls floatVariationDetail(String, Float) and wraps the detail object Java returns.
        /// </summary>
        public unsafe EvaluationDetail FloatVariationDetail (string p0, global::Java.Lang.Float p1)
        {
            // This descriptor differs from floatVariation's only in its EvaluationDetail result
            // type.
            if (id_floatVariationDetail_Ljava_lang_String_Ljava_lang_Float_ == IntPtr.Zero)
                id_floatVariationDetail_Ljava_lang_String_Ljava_lang_Float_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "floatVariationDetail", "(Ljava/lang/String;Ljava/lang/Float;)Lcom/launchdarkly/android/EvaluationDetail;");
            // Key string reference owned by this method until the delete below.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            // Null default becomes Java null.
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            // TransferLocalRef gives the returned detail reference to the EvaluationDetail
            // wrapper.
            EvaluationDetail __ret = global::Java.Lang.Object.GetObject<EvaluationDetail> (JNIEnv.CallObjectMethod(((global::Java.Lang.Object) this).Handle, id_floatVariationDetail_Ljava_lang_String_Ljava_lang_Float_, __args), JniHandleOwnership.TransferLocalRef);
            // Releases the key after Java has finished with it.
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }
        /// <summary>
        /// Delegate for n_Flush. It is an Action because flush returns nothing to Java.
        /// </summary>
        static Delegate GetFlushHandler ()
        {
            if (cb_flush == null)
                cb_flush = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Flush);
            return cb_flush;
        }
        /// <summary>
        /// Void callback: it resolves the receiver and calls Flush, with no result to convert.
        /// </summary>
        static void n_Flush (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.Flush ();
        }
        /// <summary>
        /// Calls flush() on the Java object. With no arguments and no result, this path creates and
        /// releases no references.
        /// </summary>
        public void Flush ()
        {
            // The descriptor "()V" means no parameters and a void result.
            if (id_flush == IntPtr.Zero)
                id_flush = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "flush", "()V");
            global::Android.Runtime.JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_flush);
        }
        /// <summary>
        /// Delegate for n_Identify, which takes one argument handle and returns one handle.
        /// </summary>
        static Delegate GetIdentify_Lcom_launchdarkly_android_LDUser_Handler ()
        {
            if (cb_identify_Lcom_launchdarkly_android_LDUser_ == null)
                cb_identify_Lcom_launchdarkly_android_LDUser_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_Identify_Lcom_launchdarkly_android_LDUser_);
            return cb_identify_Lcom_launchdarkly_android_LDUser_;
        }
        /// <summary>
        /// Inbound identify: the LDUser argument is wrapped and the Future the managed method
        /// returns is handed back.
        /// </summary>
        static IntPtr n_Identify_Lcom_launchdarkly_android_LDUser_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Wraps the user handle without taking ownership, since the calling frame still owns
            // it.
            global::Com.Launchdarkly.Android.LDUser p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.LDUser> (native_p0, JniHandleOwnership.DoNotTransfer);
            // The managed IFuture is returned as a new local reference.
            IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.Identify (p0));
            return __ret;
        }
        /// <summary>
        /// Calls identify(LDUser) and returns the Java Future as an IFuture. This method does not
        /// wait on it; callers observe completion through the returned IFuture.
        /// </summary>
        public unsafe global::Java.Util.Concurrent.IFuture Identify (global::Com.Launchdarkly.Android.LDUser p0)
        {
            // The descriptor takes an LDUser and returns java.util.concurrent.Future.
            if (id_identify_Lcom_launchdarkly_android_LDUser_ == IntPtr.Zero)
                id_identify_Lcom_launchdarkly_android_LDUser_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "identify", "(Lcom/launchdarkly/android/LDUser;)Ljava/util/concurrent/Future;");
            // A one-entry argument array. No string is created, so nothing has to be deleted
            // afterwards.
            JValue* __args = stackalloc JValue [1];
            // A null user is sent as a Java null; otherwise the user wrapper's existing handle is
            // passed.
            __args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
            // The returned Future reference is owned by the IFuture wrapper through
            // TransferLocalRef.
            global::Java.Util.Concurrent.IFuture __ret = global::Java.Lang.Object.GetObject<global::Java.Util.Concurrent.IFuture> (JNIEnv.CallObjectMethod (((global::Java.Lang.Object) this).Handle, id_identify_Lcom_launchdarkly_android_LDUser_, __args), JniHandleOwnership.TransferLocalRef);
            return __ret;
        }
        /// <summary>
        /// Delegate for n_IntVariation, built once.
        /// </summary>
        static Delegate GetIntVariation_Ljava_lang_String_Ljava_lang_Integer_Handler ()
        {
            if (cb_intVariation_Ljava_lang_String_Ljava_lang_Integer_ == null)
                cb_intVariation_Ljava_lang_String_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_IntVariation_Ljava_lang_String_Ljava_lang_Integer_);
            return cb_intVariation_Ljava_lang_String_Ljava_lang_Integer_;
        }
        /// <summary>
        /// Inbound intVariation: the key becomes a .NET string and the default stays a Java Integer
        /// object.
        /// </summary>
        static IntPtr n_IntVariation_Ljava_lang_String_Ljava_lang_Integer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // The default remains a Java.Lang.Integer wrapper rather than an int, so a null
            // default is not forced to a number.
            global::Java.Lang.Integer p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_p1, JniHandleOwnership.DoNotTransfer);
            // The Integer result is returned as a new local reference.
            IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.IntVariation (p0, p1));
            return __ret;
        }
        /// <summary>
        /// Calls intVariation(String, Integer) with a boxed default and returns the boxed Integer
        /// Java gives back.
        /// </summary>
        public unsafe global::Java.Lang.Integer IntVariation (string p0, global::Java.Lang.Integer p1)
        {
            // The descriptor has a String and an Integer parameter and an Integer object result.
            if (id_intVariation_Ljava_lang_String_Ljava_lang_Integer_ == IntPtr.Zero)
                id_intVariation_Ljava_lang_String_Ljava_lang_Integer_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "intVariation", "(Ljava/lang/String;Ljava/lang/Integer;)Ljava/lang/Integer;");
            // New Java string for the key; this method deletes it after the call.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            // A null default becomes IntPtr.Zero, which is Java null.
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            // The returned Integer reference is taken over by its wrapper through
            // TransferLocalRef.
            global::Java.Lang.Integer __ret = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (JNIEnv.CallObjectMethod(((global::Java.Lang.Object) this).Handle, id_intVariation_Ljava_lang_String_Ljava_lang_Integer_, __args), JniHandleOwnership.TransferLocalRef);
            // Deleted after the call so Java can still read the key during it.
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }
        /// <summary>
        /// Delegate for n_IntVariationDetail, cached in its static field.
        /// </summary>
        static Delegate GetIntVariationDetail_Ljava_lang_String_Ljava_lang_Integer_Handler ()
        {
            if (cb_intVariationDetail_Ljava_lang_String_Ljava_lang_Integer_ == null)
                cb_intVariationDetail_Ljava_lang_String_Ljava_lang_Integer_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_IntVariationDetail_Ljava_lang_String_Ljava_lang_Integer_);
            return cb_intVariationDetail_Ljava_lang_String_Ljava_lang_Integer_;
        }
        /// <summary>
        /// Inbound intVariationDetail, converting the arguments the same way as the intVariation
        /// callback.
        /// </summary>
        static IntPtr n_IntVariationDetail_Ljava_lang_String_Ljava_lang_Integer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            global::Java.Lang.Integer p1 = global::Java.Lang.Object.GetObject<global::Java.Lang.Integer> (native_p1, JniHandleOwnership.DoNotTransfer);
            // The managed EvaluationDetail goes back to Java as a new local reference.
            IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.IntVariationDetail (p0, p1));
            return __ret;
        }
        /// <summary>
        /// Calls intVariationDetail(String, Integer) and returns the detail object wrapped as an
        /// EvaluationDetail.
        /// </summary>
        public unsafe EvaluationDetail IntVariationDetail (string p0, global::Java.Lang.Integer p1)
        {
            // This descriptor ends in EvaluationDetail instead of Integer; that is its only
            // difference from intVariation's.
            if (id_intVariationDetail_Ljava_lang_String_Ljava_lang_Integer_ == IntPtr.Zero)
                id_intVariationDetail_Ljava_lang_String_Ljava_lang_Integer_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "intVariationDetail", "(Ljava/lang/String;Ljava/lang/Integer;)Lcom/launchdarkly/android/EvaluationDetail;");
            // Key string owned here until the DeleteLocalRef below.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            // Null default is passed as Java null.
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            // The detail reference passes to its wrapper.
            EvaluationDetail __ret = global::Java.Lang.Object.GetObject<EvaluationDetail> (JNIEnv.CallObjectMethod(((global::Java.Lang.Object) this).Handle, id_intVariationDetail_Ljava_lang_String_Ljava_lang_Integer_, __args), JniHandleOwnership.TransferLocalRef);
            // The key's local reference is released once Java returns.
            JNIEnv.DeleteLocalRef (native_p0);
            return __ret;
        }
        /// <summary>
        /// Delegate for n_RegisterAllFlagsListener, an Action because registration returns nothing.
        /// </summary>
        static Delegate GetRegisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_Handler ()
        {
            if (cb_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ == null)
                cb_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_);
            return cb_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
        }
        /// <summary>
        /// Inbound registerAllFlagsListener: the listener handle is wrapped as ILDAllFlagsListener
        /// and passed to the managed method.
        /// </summary>
        static void n_RegisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // DoNotTransfer leaves the listener reference with the calling frame.
            global::Com.Launchdarkly.Android.ILDAllFlagsListener p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDAllFlagsListener> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.RegisterAllFlagsListener (p0);
        }
        /// <summary>
        /// Calls registerAllFlagsListener with the listener's existing handle. The Java object
        /// therefore receives the same listener object that a later UnregisterAllFlagsListener call
        /// with this managed listener passes.
        /// </summary>
        public unsafe void RegisterAllFlagsListener (global::Com.Launchdarkly.Android.ILDAllFlagsListener p0)
        {
            // The descriptor takes one LDAllFlagsListener and returns void.
            if (id_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ == IntPtr.Zero)
                id_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "registerAllFlagsListener", "(Lcom/launchdarkly/android/LDAllFlagsListener;)V");
            JValue* __args = stackalloc JValue [1];
            // A null listener is sent as a Java null; a non-null one passes its own handle without
            // a new reference.
            __args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
            // Void call, so there is no result to wrap or release.
            global::Android.Runtime.JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_registerAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_, __args);
        }
        /// <summary>
        /// Delegate for n_RegisterFeatureFlagListener, which takes a key handle and a listener
        /// handle.
        /// </summary>
        static Delegate GetRegisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_Handler ()
        {
            if (cb_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ == null)
                cb_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_RegisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_);
            return cb_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
        }
        /// <summary>
        /// Inbound registerFeatureFlagListener: the key is copied into a .NET string and the
        /// listener is wrapped.
        /// </summary>
        static void n_RegisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // The listener is wrapped without ownership transfer; the Java caller keeps its
            // reference.
            global::Com.Launchdarkly.Android.IFeatureFlagChangeListener p1 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.IFeatureFlagChangeListener> (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.RegisterFeatureFlagListener (p0, p1);
        }
        /// <summary>
        /// Calls registerFeatureFlagListener(String, FeatureFlagChangeListener) with a new string
        /// for the key and the listener's existing handle.
        /// </summary>
        public unsafe void RegisterFeatureFlagListener (string p0, global::Com.Launchdarkly.Android.IFeatureFlagChangeListener p1)
        {
            // The descriptor takes a String and a FeatureFlagChangeListener and returns void.
            if (id_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ == IntPtr.Zero)
                id_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "registerFeatureFlagListener", "(Ljava/lang/String;Lcom/launchdarkly/android/FeatureFlagChangeListener;)V");
            // The key is the only new reference created here.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            // A null listener becomes a Java null.
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            global::Android.Runtime.JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_registerFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_, __args);
            // Releases the key string after the void call returns.
            JNIEnv.DeleteLocalRef (native_p0);
        }
        /// <summary>
        /// Delegate for n_RegisterStatusListener, built once.
        /// </summary>
        static Delegate GetRegisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_Handler ()
        {
            if (cb_registerStatusListener_Lcom_launchdarkly_android_LDStatusListener_ == null)
                cb_registerStatusListener_Lcom_launchdarkly_android_LDStatusListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RegisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_);
            return cb_registerStatusListener_Lcom_launchdarkly_android_LDStatusListener_;
        }
        /// <summary>
        /// Inbound registerStatusListener: wraps the listener handle as ILDStatusListener without
        /// taking ownership of it.
        /// </summary>
        static void n_RegisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Launchdarkly.Android.ILDStatusListener p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDStatusListener> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.RegisterStatusListener (p0);
        }
        /// <summary>
        /// Calls registerStatusListener with the listener's existing handle and creates no new
        /// references.
        /// </summary>
        public unsafe void RegisterStatusListener (global::Com.Launchdarkly.Android.ILDStatusListener p0)
        {
            // The descriptor takes one LDStatusListener and returns void.
            if (id_registerStatusListener_Lcom_launchdarkly_android_LDStatusListener_ == IntPtr.Zero)
                id_registerStatusListener_Lcom_launchdarkly_android_LDStatusListener_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "registerStatusListener", "(Lcom/launchdarkly/android/LDStatusListener;)V");
            JValue* __args = stackalloc JValue [1];
            // A null listener is sent as IntPtr.Zero, which is Java null.
            __args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
            global::Android.Runtime.JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_registerStatusListener_Lcom_launchdarkly_android_LDStatusListener_, __args);
        }
        /// <summary>
        /// Delegate for n_SetOffline, an Action with only the environment and receiver.
        /// </summary>
        static Delegate GetSetOfflineHandler ()
        {
            if (cb_setOffline == null)
                cb_setOffline = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SetOffline);
            return cb_setOffline;
        }
        /// <summary>
        /// Void callback that resolves the receiver and calls SetOffline on it.
        /// </summary>
        static void n_SetOffline (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetOffline ();
        }
        /// <summary>
        /// Calls setOffline() on the Java object; IsOffline reads the Java-side state afresh on its
        /// next access.
        /// </summary>
        public void SetOffline ()
        {
            // The descriptor "()V": no arguments, no result.
            if (id_setOffline == IntPtr.Zero)
                id_setOffline = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "setOffline", "()V");
            global::Android.Runtime.JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setOffline);
        }
        /// <summary>
        /// Delegate for n_SetOnline, the counterpart of the SetOffline handler.
        /// </summary>
        static Delegate GetSetOnlineHandler ()
        {
            if (cb_setOnline == null)
                cb_setOnline = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SetOnline);
            return cb_setOnline;
        }
        /// <summary>
        /// Void callback that resolves the receiver and calls SetOnline on it.
        /// </summary>
        static void n_SetOnline (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.SetOnline ();
        }
        /// <summary>
        /// Calls setOnline() on the Java object; no references are created or freed on this path.
        /// </summary>
        public void SetOnline ()
        {
            if (id_setOnline == IntPtr.Zero)
                id_setOnline = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "setOnline", "()V");
            global::Android.Runtime.JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_setOnline);
        }
        /// <summary>
        /// Delegate for n_StringVariation, built once.
        /// </summary>
        static Delegate GetStringVariation_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_stringVariation_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_stringVariation_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_StringVariation_Ljava_lang_String_Ljava_lang_String_);
            return cb_stringVariation_Ljava_lang_String_Ljava_lang_String_;
        }
        /// <summary>
        /// Inbound stringVariation: both arguments and the result are strings, so none of them is
        /// wrapped as an object.
        /// </summary>
        static IntPtr n_StringVariation_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            // The default is a plain string here, unlike the boxed defaults of the other variation
            // types.
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            // NewString turns the managed result into a Java string and returns its local
            // reference.
            IntPtr __ret = JNIEnv.NewString (__this.StringVariation (p0, p1));
            return __ret;
        }
        /// <summary>
        /// Calls stringVariation(String, String). Both the key and the default have to be converted
        /// into Java strings first.
        /// </summary>
        public unsafe string StringVariation (string p0, string p1)
        {
            // The descriptor has two String parameters and a String result.
            if (id_stringVariation_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_stringVariation_Ljava_lang_String_Ljava_lang_String_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "stringVariation", "(Ljava/lang/String;Ljava/lang/String;)Ljava/lang/String;");
            // The key's new local reference, deleted after the call.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            // The default also becomes a new local reference, so this method owns two references
            // to free.
            IntPtr native_p1 = JNIEnv.NewString (p1);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            __args [1] = new JValue (native_p1);
            // GetString with TransferLocalRef copies the returned Java string and frees its local
            // reference, so only the .NET copy is left.
            string __ret = JNIEnv.GetString (JNIEnv.CallObjectMethod(((global::Java.Lang.Object) this).Handle, id_stringVariation_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
            // The two argument strings are deleted only after Java has returned from the call.
            JNIEnv.DeleteLocalRef (native_p0);
            JNIEnv.DeleteLocalRef (native_p1);
            return __ret;
        }
        /// <summary>
        /// Delegate for n_StringVariationDetail, cached after the first build.
        /// </summary>
        static Delegate GetStringVariationDetail_Ljava_lang_String_Ljava_lang_String_Handler ()
        {
            if (cb_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_ == null)
                cb_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_StringVariationDetail_Ljava_lang_String_Ljava_lang_String_);
            return cb_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_;
        }
        /// <summary>
        /// Inbound stringVariationDetail: two strings in, an EvaluationDetail handle out.
        /// </summary>
        static IntPtr n_StringVariationDetail_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
            // Unlike the plain string variant, the result is an object and is returned through
            // ToLocalJniHandle rather than NewString.
            IntPtr __ret = JNIEnv.ToLocalJniHandle (__this.StringVariationDetail (p0, p1));
            return __ret;
        }
        /// <summary>
        /// Calls stringVariationDetail(String, String) and wraps the detail object Java returns.
        /// </summary>
        public unsafe EvaluationDetail StringVariationDetail (string p0, string p1)
        {
            // The descriptor has two String parameters and an EvaluationDetail result.
            if (id_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
                id_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "stringVariationDetail", "(Ljava/lang/String;Ljava/lang/String;)Lcom/launchdarkly/android/EvaluationDetail;");
            // Both strings become new local references owned by this method.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            IntPtr native_p1 = JNIEnv.NewString (p1);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            __args [1] = new JValue (native_p1);
            // The returned detail reference passes to the EvaluationDetail wrapper.
            EvaluationDetail __ret = global::Java.Lang.Object.GetObject<EvaluationDetail> (JNIEnv.CallObjectMethod(((global::Java.Lang.Object) this).Handle, id_stringVariationDetail_Ljava_lang_String_Ljava_lang_String_, __args), JniHandleOwnership.TransferLocalRef);
            // Both argument strings are freed after the call completes.
            JNIEnv.DeleteLocalRef (native_p0);
            JNIEnv.DeleteLocalRef (native_p1);
            return __ret;
        }
        /// <summary>
        /// Delegate for n_Track, an Action taking one string handle.
        /// </summary>
        static Delegate GetTrack_Ljava_lang_String_Handler ()
        {
            if (cb_track_Ljava_lang_String_ == null)
                cb_track_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_Track_Ljava_lang_String_);
            return cb_track_Ljava_lang_String_;
        }
        /// <summary>
        /// Inbound track: the event name is copied into a .NET string and passed on.
        /// </summary>
        static void n_Track_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.Track (p0);
        }
        /// <summary>
        /// Calls track(String) with a new Java string for the argument; the call returns nothing.
        /// </summary>
        public unsafe void Track (string p0)
        {
            // The descriptor takes one String and returns void.
            if (id_track_Ljava_lang_String_ == IntPtr.Zero)
                id_track_Ljava_lang_String_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "track", "(Ljava/lang/String;)V");
            // This method owns the new string reference until the delete after the call.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [1];
            __args [0] = new JValue (native_p0);
            global::Android.Runtime.JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_track_Ljava_lang_String_, __args);
            // Freed after the call, since Java reads the argument during it.
            JNIEnv.DeleteLocalRef (native_p0);
        }
        /// <summary>
        /// Delegate for n_UnregisterAllFlagsListener, built once.
        /// </summary>
        static Delegate GetUnregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_Handler ()
        {
            if (cb_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ == null)
                cb_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UnregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_);
            return cb_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_;
        }
        /// <summary>
        /// Inbound unregisterAllFlagsListener, wrapping the listener handle as the registration
        /// callback does.
        /// </summary>
        static void n_UnregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Launchdarkly.Android.ILDAllFlagsListener p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDAllFlagsListener> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.UnregisterAllFlagsListener (p0);
        }
        /// <summary>
        /// Calls unregisterAllFlagsListener with the listener's existing handle, so Java receives
        /// the same object identity that registration sent for this managed listener.
        /// </summary>
        public unsafe void UnregisterAllFlagsListener (global::Com.Launchdarkly.Android.ILDAllFlagsListener p0)
        {
            // The descriptor takes one LDAllFlagsListener and returns void.
            if (id_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ == IntPtr.Zero)
                id_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "unregisterAllFlagsListener", "(Lcom/launchdarkly/android/LDAllFlagsListener;)V");
            JValue* __args = stackalloc JValue [1];
            // A null listener is sent as Java null.
            __args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
            global::Android.Runtime.JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_unregisterAllFlagsListener_Lcom_launchdarkly_android_LDAllFlagsListener_, __args);
        }
        /// <summary>
        /// Delegate for n_UnregisterFeatureFlagListener, taking a key handle and a listener handle.
        /// </summary>
        static Delegate GetUnregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_Handler ()
        {
            if (cb_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ == null)
                cb_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_UnregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_);
            return cb_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_;
        }
        /// <summary>
        /// Inbound unregisterFeatureFlagListener: converts the key and wraps the listener without
        /// ownership transfer.
        /// </summary>
        static void n_UnregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
            global::Com.Launchdarkly.Android.IFeatureFlagChangeListener p1 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.IFeatureFlagChangeListener> (native_p1, JniHandleOwnership.DoNotTransfer);
            __this.UnregisterFeatureFlagListener (p0, p1);
        }
        /// <summary>
        /// Calls unregisterFeatureFlagListener(String, FeatureFlagChangeListener) with a fresh key
        /// string and the listener's existing handle.
        /// </summary>
        public unsafe void UnregisterFeatureFlagListener (string p0, global::Com.Launchdarkly.Android.IFeatureFlagChangeListener p1)
        {
            // The descriptor mirrors registerFeatureFlagListener's: a String and a listener
            // parameter, void result.
            if (id_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ == IntPtr.Zero)
                id_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "unregisterFeatureFlagListener", "(Ljava/lang/String;Lcom/launchdarkly/android/FeatureFlagChangeListener;)V");
            // The key string is the only reference this method creates and frees.
            IntPtr native_p0 = JNIEnv.NewString (p0);
            JValue* __args = stackalloc JValue [2];
            __args [0] = new JValue (native_p0);
            // A null listener becomes IntPtr.Zero, which is Java null.
            __args [1] = new JValue (p1 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p1).Handle);
            global::Android.Runtime.JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_unregisterFeatureFlagListener_Ljava_lang_String_Lcom_launchdarkly_android_FeatureFlagChangeListener_, __args);
            // Releases the key after the call returns.
            JNIEnv.DeleteLocalRef (native_p0);
        }
        /// <summary>
        /// Delegate for n_UnregisterStatusListener, built once.
        /// </summary>
        static Delegate GetUnregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_Handler ()
        {
            if (cb_unregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_ == null)
                cb_unregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_UnregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_);
            return cb_unregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_;
        }
        /// <summary>
        /// Inbound unregisterStatusListener, wrapping the listener handle without taking ownership.
        /// </summary>
        static void n_UnregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            global::Com.Launchdarkly.Android.ILDStatusListener p0 = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDStatusListener> (native_p0, JniHandleOwnership.DoNotTransfer);
            __this.UnregisterStatusListener (p0);
        }
        /// <summary>
        /// Calls unregisterStatusListener with the listener's existing handle, matching the object
        /// passed to RegisterStatusListener for the same managed listener.
        /// </summary>
        public unsafe void UnregisterStatusListener (global::Com.Launchdarkly.Android.ILDStatusListener p0)
        {
            // The descriptor takes one LDStatusListener and returns void.
            if (id_unregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_ == IntPtr.Zero)
                id_unregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_ = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "unregisterStatusListener", "(Lcom/launchdarkly/android/LDStatusListener;)V");
            JValue* __args = stackalloc JValue [1];
            // A null listener crosses as Java null.
            __args [0] = new JValue (p0 == null ? IntPtr.Zero : ((global::Java.Lang.Object) p0).Handle);
            global::Android.Runtime.JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_unregisterStatusListener_Lcom_launchdarkly_android_LDStatusListener_, __args);
        }
        /// <summary>
        /// Delegate for n_Close, an Action with only the environment and receiver.
        /// </summary>
        static Delegate GetCloseHandler ()
        {
            if (cb_close == null)
                cb_close = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_Close);
            return cb_close;
        }
        /// <summary>
        /// Resolves the receiver and calls Close through ICloseable, because Close belongs to that
        /// interface rather than to ILDClientInterface.
        /// </summary>
        static void n_Close (IntPtr jnienv, IntPtr native__this)
        {
            global::Com.Launchdarkly.Android.ILDClientInterface __this = global::Java.Lang.Object.GetObject<global::Com.Launchdarkly.Android.ILDClientInterface> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            ((global::Java.IO.ICloseable) __this).Close ();
        }
        /// <summary>
        /// Calls close() on the Java object. This only forwards the call and does not dispose this
        /// wrapper or release class_ref; Dispose does that.
        /// </summary>
        public void Close ()
        {
            // The descriptor "()V"; the ID comes from the concrete class, which implements
            // Closeable.
            if (id_close == IntPtr.Zero)
                id_close = global::Android.Runtime.JNIEnv.GetMethodID (class_ref, "close", "()V");
            global::Android.Runtime.JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_close);
        }
        /// <summary>
        /// Peer-member table tying the JNI name of the interface to this invoker type.
        /// java_class_ref, JniPeerMembers and ThresholdType all read from it, and being static it
        /// is shared by every instance.
        /// </summary>
        internal static new readonly global::Java.Interop.JniPeerMembers _members = new XAPeerMembers ("com/launchdarkly/android/LDClientInterface", typeof (ILDClientInterfaceInvoker));
    }
}
