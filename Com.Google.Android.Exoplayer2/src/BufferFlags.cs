/*
 * Bit flags for a buffer, each tied to a BUFFER_FLAG_ constant in the Java class C. FlagsAttribute
 * lets members be OR-ed and tested with & or HasFlag; for example, KeyFrame | EndOfStream is 1 | 4
 * = 5.
 */
using System;
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	[System.FlagsAttribute]
	public enum BufferFlags {
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.BUFFER_FLAG_KEY_FRAME")]
		KeyFrame = 1,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.BUFFER_FLAG_END_OF_STREAM")]
		EndOfStream = 4,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.BUFFER_FLAG_HAS_SUPPLEMENTAL_DATA")]
		SupplementalData = 268435456,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.BUFFER_FLAG_LAST_SAMPLE")]
		LastSample = 536870912,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.BUFFER_FLAG_ENCRYPTED")]
		Encrypted = 1073741824,
		/// <summary>
		/// DecodeOnly is int.MinValue, the sign bit 2^31, so any combination holding it is a
		/// negative int.
		/// </summary>
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.BUFFER_FLAG_DECODE_ONLY")]
		DecodeOnly = -2147483648,
	}
}
