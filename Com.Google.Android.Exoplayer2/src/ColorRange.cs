/*
 * Maps the Java C.COLOR_RANGE_ constants to C# names. NoValue names no Java field, and
 * default(ColorRange) is 0, which matches no member.
 */
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	public enum ColorRange {
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField=" null")]
		NoValue = -1,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.COLOR_RANGE_LIMITED")]
		Limited = 2,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.COLOR_RANGE_FULL")]
		Full = 1,
	}
}
