// Stand-in for the type of the Sydevik Android SDK (Java) that the helpers binding, part 018, names and
// does not hold (the binding generator made it from the Java library). Compiled into 018.
// No JVM: a plain peer (handle zero).
using System;
using Android.Runtime;

namespace Com.Sydevik.Androidsdk
{
	[Register ("com/sydevik/androidsdk/SydeVikCallback", DoNotGenerateAcw = true)]
	public partial class SydeVikCallback : global::Java.Lang.Object
	{
		protected SydeVikCallback (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}
}
