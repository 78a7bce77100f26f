/*
 * Wraps three Java classes of a DFU library and two constant holders so that .NET code can call
 * them through JNI, and lets Java call back into managed overrides. Each wrapper keeps one static
 * JniPeerMembers bound to a Java class name. Getters and methods go through it, naming each Java
 * method by a name-and-signature string. For each overridable member there is a lazily built
 * static delegate, which is handed out by the handler method named in its Register attribute. When
 * Java calls that delegate, it finds the managed peer for the incoming handle and forwards the
 * call. Parameterless constructors create a Java object only when the wrapper has no handle yet.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace NO.Obnodor.Android.Dfu
{
	/// <java-name>
	/// no/obnodor/android/dfu/DfuBaseService
	/// </java-name>
	[global::Android.Runtime.Register ("no/obnodor/android/dfu/DfuBaseService", DoNotGenerateAcw=true)]
	internal class DfuBaseServiceInvoker : global::NO.Obnodor.Android.Dfu.DfuBaseService {

		/// <summary>
		/// Wraps an existing Java object that is already known to be a DfuBaseService, giving the
		/// abstract managed type a concrete class to instantiate; transfer tells the base whether
		/// this wrapper takes over the JNI reference.
		/// </summary>
		public DfuBaseServiceInvoker (IntPtr handle, global::Android.Runtime.JniHandleOwnership transfer) : base (handle, transfer)
		{
		}

		/// <summary>
		/// Every call made by this invoker resolves its Java method through this table, which is
		/// tied to the DfuBaseService Java class name and to the invoker as managed peer type.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("no/obnodor/android/dfu/DfuBaseService", typeof (DfuBaseServiceInvoker));
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports the invoker type held in _members, so the base class compares against this
		/// managed type rather than DfuBaseService.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		protected override unsafe global::Java.Lang.Class NotificationTarget {
			// Metadata.xml XPath method reference: path="/api/package[@name='no.obnodor.android.dfu']/class[@name='DfuBaseService']/method[@name='getNotificationTarget' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getNotificationTarget", "()Ljava/lang/Class;", "GetGetNotificationTargetHandler")]
			get {
				// The id joins the Java method name and its JNI signature; the signature says
				// there are no parameters and a java.lang.Class is returned.
				const string __id = "getNotificationTarget.()Ljava/lang/Class;";
				// The abstract-method call dispatches to whatever implementation the Java object's
				// own class provides, since the base method has no body to call non-virtually.
				var __rm = _members.InstanceMethods.InvokeAbstractObjectMethod (__id, this, null);
				// The returned local reference is handed over with TransferLocalRef, so the
				// resulting wrapper owns it and no separate release step is needed here.
				return global::Java.Lang.Object.GetObject<global::Java.Lang.Class> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}

namespace NO.Obnodor.Android.Dfu.Internal.Scanner
{
	/// <summary>
	/// <para>Scanner class uses Android Scanner API to find nRF device in DFU bootloader mode.</para>
	/// </summary>
	/// <java-name>
	/// no/obnodor/android/dfu/internal/scanner/BootloaderScannerLollipop
	/// </java-name>
	[global::Android.Runtime.Register ("no/obnodor/android/dfu/internal/scanner/BootloaderScannerLollipop", DoNotGenerateAcw=true)]
	public class BootloaderScannerLollipop : global::Android.Bluetooth.LE.ScanCallback, global::NO.Obnodor.Android.Dfu.Internal.Scanner.IBootloaderScanner {
		/// <summary>
		/// Raw JNI handle of the Java scanner class, taken from the same member table used for
		/// every call below.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// ThresholdClass and ThresholdType both come from _members, so they always describe
		/// BootloaderScannerLollipop and not a managed subclass.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Used when an existing Java scanner object is wrapped rather than created.
		/// </summary>
		protected BootloaderScannerLollipop (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Binds all member lookups in this class to the Java BootloaderScannerLollipop class.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("no/obnodor/android/dfu/internal/scanner/BootloaderScannerLollipop", typeof (BootloaderScannerLollipop));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='no.obnodor.android.dfu.internal.scanner']/class[@name='BootloaderScannerLollipop']/constructor[@name='BootloaderScannerLollipop' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe BootloaderScannerLollipop () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// When a handle is already attached, the constructor returns early so a second Java
			// object is not created for the same wrapper.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// GetType is passed rather than a fixed type, so a managed subclass is matched with
			// its own Java class instead of the base scanner class.
			global::Java.Interop.JniObjectReference __result = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			// The handle is attached between the start and finish steps, so the new Java object is
			// tied to this wrapper before its constructor completes.
			SetHandle (__result.Handle, JniHandleOwnership.TransferLocalRef);
			// Completes creation by running the Java no-argument constructor, matching the "()V"
			// signature given at the start step.
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// Holds the callback delegate for searchFor; it stays null until Java first asks for the
		/// handler, and is then reused.
		/// </summary>
		static Delegate cb_searchFor_Ljava_lang_String_;

		[global::Android.Runtime.Register ("searchFor", "(Ljava/lang/String;)Ljava/lang/String;", "GetSearchFor_Ljava_lang_String_Handler")]
		public virtual unsafe string SearchFor (string p0)
		{
			// Converts the managed argument into a Java string local reference that the call can
			// pass.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				// A one-slot argument block on the stack is enough for searchFor's single string
				// parameter.
				JniArgumentValue* __args = stackalloc JniArgumentValue [1];
				__args [0] = new JniArgumentValue (native_p0);
				// Virtual dispatch is used, so an override in a Java subclass runs instead of the
				// base implementation.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod ("searchFor.(Ljava/lang/String;)Ljava/lang/String;", this, __args);
				// The result is turned into a managed string, and TransferLocalRef releases the
				// Java reference that came back.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			} finally {
				// The argument reference is deleted in finally, so it is freed whether the Java
				// call returns or throws.
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		/// <summary>
		/// Entry point that Java reaches when searchFor is overridden in managed code: it wraps the
		/// incoming handles with DoNotTransfer because the caller keeps ownership, runs the managed
		/// SearchFor, and returns its result as a new Java string.
		/// </summary>
		static IntPtr n_SearchFor_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::NO.Obnodor.Android.Dfu.Internal.Scanner.BootloaderScannerLollipop __this = global::Java.Lang.Object.GetObject<global::NO.Obnodor.Android.Dfu.Internal.Scanner.BootloaderScannerLollipop> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.NewString (__this.SearchFor (p0));
			return __ret;
		}

		/// <summary>
		/// Named in the Register attribute on SearchFor; the first call builds the delegate around
		/// n_SearchFor_Ljava_lang_String_, and later calls return the cached one.
		/// </summary>
		static Delegate GetSearchFor_Ljava_lang_String_Handler ()
		{
			if (cb_searchFor_Ljava_lang_String_ == null)
				cb_searchFor_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_SearchFor_Ljava_lang_String_);
			return cb_searchFor_Ljava_lang_String_;
		}

		/// <summary>
		/// Repeats the two constants of BootloaderScanner with the same values, AddressDiff 1 and
		/// Timeout 5000, so they can also be reached from this class.
		/// </summary>
		public static class InterfaceConsts {
		
			/// <java-name>
			/// ADDRESS_DIFF
			/// </java-name>
			[global::Android.Runtime.Register ("ADDRESS_DIFF")]
			public const int AddressDiff = (int) 1;
			
			/// <java-name>
			/// TIMEOUT
			/// </java-name>
			[global::Android.Runtime.Register ("TIMEOUT")]
			public const long Timeout = (long) 5000;
		}
	}

	/// <java-name>
	/// no/obnodor/android/dfu/internal/scanner/BootloaderScanner
	/// </java-name>
	[global::Android.Runtime.Register ("no/obnodor/android/dfu/internal/scanner/BootloaderScanner", DoNotGenerateAcw=true)]
	public abstract class BootloaderScanner : global::Java.Lang.Object {
	
		/// <java-name>
		/// ADDRESS_DIFF
		/// </java-name>
		[global::Android.Runtime.Register ("ADDRESS_DIFF")]
		public const int AddressDiff = (int) 1;
		
		/// <java-name>
		/// TIMEOUT
		/// </java-name>
		[global::Android.Runtime.Register ("TIMEOUT")]
		public const long Timeout = (long) 5000;

		/// <summary>
		/// Because the only constructor is internal, this abstract class can be derived only inside
		/// this assembly; it serves to hold the two constants.
		/// </summary>
		internal BootloaderScanner ()
		{
		}
	}
	
	
	/// <java-name>
	/// no/obnodor/android/dfu/internal/scanner/BootloaderScanner
	/// </java-name>
	[global::Android.Runtime.Register ("no/obnodor/android/dfu/internal/scanner/BootloaderScanner", DoNotGenerateAcw=true)]
	[global::System.ObsoleteAttribute ("Use the 'BootloaderScanner' type. This type will be removed in a future release.", true)]
	public abstract class BootloaderScannerConsts : global::NO.Obnodor.Android.Dfu.Internal.Scanner.BootloaderScanner {

		/// <summary>
		/// The private constructor prevents subclasses, and the Obsolete attribute with error set
		/// to true turns any use of this type into a compile error.
		/// </summary>
		private BootloaderScannerConsts ()
		{
		}
	}
}

namespace NO.Obnodor.Android.Dfu.Internal.Manifest
{
	/// <summary>
	/// <para>A model class that represents the data of one init packet.</para>
	/// </summary>
	/// <java-name>
	/// no/obnodor/android/dfu/internal/manifest/InitPacketData
	/// </java-name>
	[global::Android.Runtime.Register ("no/obnodor/android/dfu/internal/manifest/InitPacketData", DoNotGenerateAcw=true)]
	public class InitPacketData : global::Java.Lang.Object {
		/// <summary>
		/// JNI class handle of the Java InitPacketData class, read from the member table.
		/// </summary>
		internal static IntPtr class_ref {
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
		/// Wraps an existing Java init-packet object; transfer decides whether this wrapper owns
		/// the reference.
		/// </summary>
		protected InitPacketData (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// All getters below look up their Java methods through this table, which is bound to the
		/// InitPacketData Java class.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("no/obnodor/android/dfu/internal/manifest/InitPacketData", typeof (InitPacketData));

		// Metadata.xml XPath constructor reference: path="/api/package[@name='no.obnodor.android.dfu.internal.manifest']/class[@name='InitPacketData']/constructor[@name='InitPacketData' and count(parameter)=0]"
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public unsafe InitPacketData () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// Skips Java object creation when a handle is already attached, as in the scanner
			// constructor above.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// Creation runs in the same start, attach, finish order as the scanner constructor, so
			// the Java object is linked to this wrapper before its constructor ends.
			global::Java.Interop.JniObjectReference __result = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__result.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}

		/// <summary>
		/// One cached callback delegate for each overridable getter; each one stays null until its
		/// Get…Handler method is first called.
		/// </summary>
		static Delegate cb_getApplicationVersion;
		static Delegate cb_getCompressionType;
		static Delegate cb_getDeviceRevision;
		static Delegate cb_getDeviceType;
		static Delegate cb_getFirmwareCRC16;
		static Delegate cb_getFirmwareHash;
		static Delegate cb_getPacketVersion;
		static Delegate cb_getSoftdeviceReq;

		/// <summary>
		/// Unlike the int getters below, this one reads a Java long, following the "()J" signature.
		/// </summary>
		public virtual unsafe long ApplicationVersion {
			// Metadata.xml XPath method reference: path="/api/package[@name='no.obnodor.android.dfu.internal.manifest']/class[@name='InitPacketData']/method[@name='getApplicationVersion' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getApplicationVersion", "()J", "GetGetApplicationVersionHandler")]
			get {
				const string __id = "getApplicationVersion.()J";

				// Primitive results come back by value, so unlike the object-returning getters
				// there is no JNI reference to release.
				long __rm = _members.InstanceMethods.InvokeVirtualInt64Method (__id, this, null);
				return __rm;
			}
		}

		/// <summary>
		/// Called from Java when a managed subclass overrides ApplicationVersion; the incoming
		/// handle is wrapped with DoNotTransfer because Java keeps ownership of it.
		/// </summary>
		static long n_GetApplicationVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData __this = global::Java.Lang.Object.GetObject<global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.ApplicationVersion;
		}

		/// <summary>
		/// Builds the delegate for n_GetApplicationVersion on first request; the remaining handlers
		/// in this class follow the same pattern for their own getters.
		/// </summary>
		static Delegate GetGetApplicationVersionHandler ()
		{
			if (cb_getApplicationVersion == null)
				cb_getApplicationVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, long>) n_GetApplicationVersion);
			return cb_getApplicationVersion;
		}

		public virtual unsafe int CompressionType {
			// Metadata.xml XPath method reference: path="/api/package[@name='no.obnodor.android.dfu.internal.manifest']/class[@name='InitPacketData']/method[@name='getCompressionType' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getCompressionType", "()I", "GetGetCompressionTypeHandler")]
			get {
				const string __id = "getCompressionType.()I";

				// Reads the Java int returned by getCompressionType and returns it unchanged.
				int __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		static int n_GetCompressionType (IntPtr jnienv, IntPtr native__this)
		{
			global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData __this = global::Java.Lang.Object.GetObject<global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.CompressionType;
		}

		static Delegate GetGetCompressionTypeHandler ()
		{
			if (cb_getCompressionType == null)
				cb_getCompressionType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetCompressionType);
			return cb_getCompressionType;
		}

		public virtual unsafe int DeviceRevision {
			// Metadata.xml XPath method reference: path="/api/package[@name='no.obnodor.android.dfu.internal.manifest']/class[@name='InitPacketData']/method[@name='getDeviceRevision' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getDeviceRevision", "()I", "GetGetDeviceRevisionHandler")]
			get {
				const string __id = "getDeviceRevision.()I";

				int __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		static int n_GetDeviceRevision (IntPtr jnienv, IntPtr native__this)
		{
			global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData __this = global::Java.Lang.Object.GetObject<global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DeviceRevision;
		}

		static Delegate GetGetDeviceRevisionHandler ()
		{
			if (cb_getDeviceRevision == null)
				cb_getDeviceRevision = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetDeviceRevision);
			return cb_getDeviceRevision;
		}

		public virtual unsafe int DeviceType {
			// Metadata.xml XPath method reference: path="/api/package[@name='no.obnodor.android.dfu.internal.manifest']/class[@name='InitPacketData']/method[@name='getDeviceType' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getDeviceType", "()I", "GetGetDeviceTypeHandler")]
			get {
				const string __id = "getDeviceType.()I";

				int __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		static int n_GetDeviceType (IntPtr jnienv, IntPtr native__this)
		{
			global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData __this = global::Java.Lang.Object.GetObject<global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.DeviceType;
		}

		static Delegate GetGetDeviceTypeHandler ()
		{
			if (cb_getDeviceType == null)
				cb_getDeviceType = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetDeviceType);
			return cb_getDeviceType;
		}

		/// <summary>
		/// Returns the Java int as it is; nothing on the managed side checks it or limits its
		/// range.
		/// </summary>
		public virtual unsafe int FirmwareCRC16 {
			// Metadata.xml XPath method reference: path="/api/package[@name='no.obnodor.android.dfu.internal.manifest']/class[@name='InitPacketData']/method[@name='getFirmwareCRC16' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getFirmwareCRC16", "()I", "GetGetFirmwareCRC16Handler")]
			get {
				const string __id = "getFirmwareCRC16.()I";

				int __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		static int n_GetFirmwareCRC16 (IntPtr jnienv, IntPtr native__this)
		{
			global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData __this = global::Java.Lang.Object.GetObject<global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.FirmwareCRC16;
		}

		static Delegate GetGetFirmwareCRC16Handler ()
		{
			if (cb_getFirmwareCRC16 == null)
				cb_getFirmwareCRC16 = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetFirmwareCRC16);
			return cb_getFirmwareCRC16;
		}

		public virtual unsafe string FirmwareHash {
			// Metadata.xml XPath method reference: path="/api/package[@name='no.obnodor.android.dfu.internal.manifest']/class[@name='InitPacketData']/method[@name='getFirmwareHash' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getFirmwareHash", "()Ljava/lang/String;", "GetGetFirmwareHashHandler")]
			get {
				const string __id = "getFirmwareHash.()Ljava/lang/String;";
				// Object-returning getters receive a local reference that must be converted and
				// released, unlike the primitive getters above.
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// TransferLocalRef lets the string conversion free the local reference once the
				// managed string has been built.
				return JNIEnv.GetString (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr n_GetFirmwareHash (IntPtr jnienv, IntPtr native__this)
		{
			global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData __this = global::Java.Lang.Object.GetObject<global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed override's string becomes a new Java string, which is returned to the
			// Java caller as its result.
			IntPtr __ret = JNIEnv.NewString (__this.FirmwareHash);
			return __ret;
		}

		static Delegate GetGetFirmwareHashHandler ()
		{
			if (cb_getFirmwareHash == null)
				cb_getFirmwareHash = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetFirmwareHash);
			return cb_getFirmwareHash;
		}

		public virtual unsafe int PacketVersion {
			// Metadata.xml XPath method reference: path="/api/package[@name='no.obnodor.android.dfu.internal.manifest']/class[@name='InitPacketData']/method[@name='getPacketVersion' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getPacketVersion", "()I", "GetGetPacketVersionHandler")]
			get {
				const string __id = "getPacketVersion.()I";

				int __rm = _members.InstanceMethods.InvokeVirtualInt32Method (__id, this, null);
				return __rm;
			}
		}

		static int n_GetPacketVersion (IntPtr jnienv, IntPtr native__this)
		{
			global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData __this = global::Java.Lang.Object.GetObject<global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.PacketVersion;
		}

		static Delegate GetGetPacketVersionHandler ()
		{
			if (cb_getPacketVersion == null)
				cb_getPacketVersion = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, int>) n_GetPacketVersion);
			return cb_getPacketVersion;
		}

		/// <summary>
		/// The Java list is exposed as a managed IList whose elements stay boxed Java Integer
		/// objects instead of being converted to int.
		/// </summary>
		public virtual unsafe global::System.Collections.Generic.IList<global::Java.Lang.Integer> SoftdeviceReq {
			// Metadata.xml XPath method reference: path="/api/package[@name='no.obnodor.android.dfu.internal.manifest']/class[@name='InitPacketData']/method[@name='getSoftdeviceReq' and count(parameter)=0]"
			[global::Android.Runtime.Register ("getSoftdeviceReq", "()Ljava/util/List;", "GetGetSoftdeviceReqHandler")]
			get {
				const string __id = "getSoftdeviceReq.()Ljava/util/List;";
				var __rm = _members.InstanceMethods.InvokeVirtualObjectMethod (__id, this, null);
				// FromJniHandle wraps the returned java.util.List, and TransferLocalRef hands
				// ownership of the local reference to that wrapper.
				return global::Android.Runtime.JavaList<global::Java.Lang.Integer>.FromJniHandle (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		static IntPtr n_GetSoftdeviceReq (IntPtr jnienv, IntPtr native__this)
		{
			global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData __this = global::Java.Lang.Object.GetObject<global::NO.Obnodor.Android.Dfu.Internal.Manifest.InitPacketData> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Converts whatever list the managed override returns into a local Java list reference
			// that Java can use as the getSoftdeviceReq result.
			return global::Android.Runtime.JavaList<global::Java.Lang.Integer>.ToLocalJniHandle (__this.SoftdeviceReq);
		}

		static Delegate GetGetSoftdeviceReqHandler ()
		{
			if (cb_getSoftdeviceReq == null)
				cb_getSoftdeviceReq = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetSoftdeviceReq);
			return cb_getSoftdeviceReq;
		}
	}
}
