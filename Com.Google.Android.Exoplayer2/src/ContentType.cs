/*
 * Maps the Java C.TYPE_ constants to C# names, with values 0 to 3. Dash is 0, so
 * default(ContentType) and an unset field read as Dash, not Other.
 */
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	public enum ContentType {
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.TYPE_DASH")]
		Dash = 0,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.TYPE_SS")]
		Ss = 1,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.TYPE_HLS")]
		Hls = 2,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.TYPE_OTHER")]
		Other = 3,
	}
}
