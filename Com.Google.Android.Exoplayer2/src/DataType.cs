/*
 * Maps the Java C.DATA_TYPE_ constants to C# names. Only the integer reaches Java, so each value
 * has to match the constant its JniField names.
 */
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	public enum DataType {
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.DATA_TYPE_UNKNOWN")]
		Unknown = 0,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.DATA_TYPE_MEDIA")]
		Media = 1,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.DATA_TYPE_MEDIA_INITIALIZATION")]
		MediaInitialization = 2,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.DATA_TYPE_DRM")]
		Drm = 3,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.DATA_TYPE_MANIFEST")]
		Manifest = 4,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.DATA_TYPE_TIME_SYNCHRONIZATION")]
		TimeSynchronization = 5,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.DATA_TYPE_AD")]
		Ad = 6,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.DATA_TYPE_MEDIA_PROGRESSIVE_LIVE")]
		MediaProgressiveLive = 7,
		/// <summary>
		/// CustomBase is 10000, far above the 0 to 7 run of the other members. A value cast from a
		/// larger int, such as 10001, is not a named member, so Enum.IsDefined returns false for it
		/// and ToString gives the number.
		/// </summary>
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.DATA_TYPE_CUSTOM_BASE")]
		CustomBase = 10000,
	}
}
