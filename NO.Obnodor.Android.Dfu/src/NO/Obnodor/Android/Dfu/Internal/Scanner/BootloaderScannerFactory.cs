/*
 * Calls two static methods of a Java class from managed code through JNI. Each wrapper turns its
 * string argument into a Java string local reference and invokes the Java method by its
 * name-and-signature key through the shared peer-members table. It then converts the returned
 * reference to a managed string or a scanner wrapper, and deletes the argument reference in a
 * finally block.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Android.Runtime;
using Java.Interop;

namespace NO.Obnodor.Android.Dfu.Internal.Scanner
{
    [Register("no/obnodor/android/dfu/internal/scanner/BootloaderScannerFactory", DoNotGenerateAcw = true)]
    public sealed class BootloaderScannerFactory : Java.Lang.Object
    {
        /// <summary>
        /// Keyed by the Java class name, which must match the Java side exactly. The class handle,
        /// the threshold members and both static calls all resolve through this table.
        /// </summary>
        private static readonly JniPeerMembers _members = new XAPeerMembers("no/obnodor/android/dfu/internal/scanner/BootloaderScannerFactory", typeof(BootloaderScannerFactory));

        internal static IntPtr class_ref
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override JniPeerMembers JniPeerMembers
        {
            get { return _members; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override IntPtr ThresholdClass
        {
            get { return _members.JniPeerType.PeerReference.Handle; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override Type ThresholdType
        {
            get { return _members.ManagedPeerType; }
        }

        /// <summary>
        /// Wraps an existing Java instance, and transfer says who owns the handle.
        /// </summary>
        internal BootloaderScannerFactory(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        [Register("getIncrementedAddress", "(Ljava/lang/String;)Ljava/lang/String;", "")]
        public static unsafe string GetIncrementedAddress(string p0)
        {
            IntPtr nativeAddress = JNIEnv.NewString(p0);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(nativeAddress);
                // The key is the method name, a dot, then its JNI signature, and a mismatch fails
                // the lookup at run time.
                JniObjectReference result = _members.StaticMethods.InvokeObjectMethod("getIncrementedAddress.(Ljava/lang/String;)Ljava/lang/String;", args);
                // TransferLocalRef hands the result's local reference to the conversion, which
                // releases it.
                return JNIEnv.GetString(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                // Runs even when the call throws, so the argument reference never leaks.
                JNIEnv.DeleteLocalRef(nativeAddress);
            }
        }

        [Register("getScanner", "(Ljava/lang/String;)Lno/obnodor/android/dfu/internal/scanner/BootloaderScanner;", "")]
        public static unsafe IBootloaderScanner GetScanner(string p0)
        {
            IntPtr nativeAddress = JNIEnv.NewString(p0);
            try
            {
                JniArgumentValue* args = stackalloc JniArgumentValue[1];
                args[0] = new JniArgumentValue(nativeAddress);
                JniObjectReference result = _members.StaticMethods.InvokeObjectMethod("getScanner.(Ljava/lang/String;)Lno/obnodor/android/dfu/internal/scanner/BootloaderScanner;", args);
                // Wraps the returned Java object as IBootloaderScanner and takes over its local
                // reference.
                return Java.Lang.Object.GetObject<IBootloaderScanner>(result.Handle, JniHandleOwnership.TransferLocalRef);
            }
            finally
            {
                JNIEnv.DeleteLocalRef(nativeAddress);
            }
        }
    }
}
