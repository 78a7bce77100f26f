/*
 * Maps the Java C.COLOR_TRANSFER_ constants to C# names. NoValue, at -1, names no Java field, and
 * no member is 0, so Enum.IsDefined returns false for default(ColorTransfer).
 */
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	public enum ColorTransfer {
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField=" null")]
		NoValue = -1,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.COLOR_TRANSFER_SDR")]
		Sdr = 3,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.COLOR_TRANSFER_ST2084")]
		St2084 = 6,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.COLOR_TRANSFER_HLG")]
		Hlg = 7,
	}
}
