/*
 * Maps the Java C.COLOR_SPACE_ constants to C# names. NoValue, at -1, names no Java field, and no
 * member is 0, so default(ColorSpace) holds an unnamed value.
 */
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	public enum ColorSpace {
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField=" null")]
		NoValue = -1,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.COLOR_SPACE_BT709")]
		Bt709 = 1,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.COLOR_SPACE_BT601")]
		Bt601 = 2,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.COLOR_SPACE_BT2020")]
		Bt2020 = 6,
	}
}
