/*
 * Maps the TYPE_ constants of the Java ExoPlaybackException class to C# names, with values 0 to 3.
 * Source is 0, so default(ExoPlaybackExceptionType) reads as Source and cannot be told apart from
 * an unset value.
 */
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	public enum ExoPlaybackExceptionType {
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/ExoPlaybackException.TYPE_SOURCE")]
		Source = 0,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/ExoPlaybackException.TYPE_RENDERER")]
		Renderer = 1,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/ExoPlaybackException.TYPE_UNEXPECTED")]
		Unexpected = 2,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/ExoPlaybackException.TYPE_REMOTE")]
		Remote = 3,
	}
}
