// Stand-in for the types of the ExoPlayer Cronet extension (Java) that its binding, part 012, names and
// does not hold (the binding generator made them from the Java library). Compiled into 012.
// No JVM: plain peers (handle zero).
using System;
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2.Ext.Cronet
{
	[Register ("com/google/android/exoplayer2/ext/cronet/CronetEngineWrapper", DoNotGenerateAcw = true)]
	public sealed partial class CronetEngineWrapper : Java.Lang.Object
	{
		internal CronetEngineWrapper (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}
}
