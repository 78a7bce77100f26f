// Stand-in for the types of the DFU (BLE firmware update) Java library that its binding, part 001, names
// and does not hold (the binding generator made them from the Java library). Compiled into 001.
// No JVM: plain peers (handle zero).
using System;
using Android.Runtime;

namespace NO.Obnodor.Android.Dfu
{
	[Register ("no/obnodor/android/dfu/DfuState", DoNotGenerateAcw = true)]
	public sealed partial class DfuState : global::Java.Lang.Enum
	{
		internal DfuState (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("no/obnodor/android/dfu/DfuBaseService", DoNotGenerateAcw = true)]
	public abstract partial class DfuBaseService : global::Java.Lang.Object
	{
		protected DfuBaseService (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		protected abstract global::Java.Lang.Class NotificationTarget { get; }
	}
}

namespace NO.Obnodor.Android.Dfu.Internal.Scanner
{
	[Register ("no/obnodor/android/dfu/internal/scanner/BootloaderScanner", "", "NO.Obnodor.Android.Dfu.Internal.Scanner.IBootloaderScannerInvoker")]
	public partial interface IBootloaderScanner : IJavaObject
	{
		string SearchFor (string p0);
	}
}
