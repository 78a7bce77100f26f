// Stand-in for the Mono.Android types that 024 (Wolf.Android) calls and the rest of stubs/Android does not hold
// yet. What the rest of stubs/Android comes to hold leaves this file.
using Android.Runtime;

namespace Android.App
{
	/// <summary>The activity manager; with no device behind it, its memory figures are all zero (memory is not low).</summary>
	[Register ("android/app/ActivityManager", DoNotGenerateAcw = true)]
	public partial class ActivityManager : Java.Lang.Object
	{
		public virtual void GetMemoryInfo (MemoryInfo outInfo) { }

		[Register ("android/app/ActivityManager$MemoryInfo", DoNotGenerateAcw = true)]
		public partial class MemoryInfo : Java.Lang.Object
		{
			public long AvailMem { get; set; }
			public long TotalMem { get; set; }
			public long Threshold { get; set; }
			public bool LowMemory { get; set; }
		}
	}
}
