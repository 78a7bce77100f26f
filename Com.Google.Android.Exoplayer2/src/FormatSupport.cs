/*
 * Maps the Java C.FORMAT_ constants to C# names with contiguous values 0 to 4, listed from Handled
 * at 4 down to UnsupportedType at 0. Numeric comparisons such as >= see that order, and
 * default(FormatSupport) is UnsupportedType.
 */
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	public enum FormatSupport {
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.FORMAT_HANDLED")]
		Handled = 4,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.FORMAT_EXCEEDS_CAPABILITIES")]
		ExceedsCapabilities = 3,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.FORMAT_UNSUPPORTED_DRM")]
		UnsupportedDrm = 2,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.FORMAT_UNSUPPORTED_SUBTYPE")]
		UnsupportedSubtype = 1,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.FORMAT_UNSUPPORTED_TYPE")]
		UnsupportedType = 0,
	}
}
