/*
 * Maps the DISCONTINUITY_REASON_ constants of the Java Player type, not class C, to C# names with
 * contiguous values 0 to 4. PeriodTransition is 0, so default(DiscontinuityReason) reads as
 * PeriodTransition.
 */
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	public enum DiscontinuityReason {
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/Player.DISCONTINUITY_REASON_PERIOD_TRANSITION")]
		PeriodTransition = 0,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/Player.DISCONTINUITY_REASON_SEEK")]
		Seek = 1,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/Player.DISCONTINUITY_REASON_SEEK_ADJUSTMENT")]
		SeekAdjustment = 2,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/Player.DISCONTINUITY_REASON_AD_INSERTION")]
		AdInsertion = 3,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/Player.DISCONTINUITY_REASON_INTERNAL")]
		Internal = 4,
	}
}
