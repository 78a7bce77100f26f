/*
 * Maps the Java C.ENCODING_ audio encoding constants to C# names, and IntDefinitionAttribute ties
 * each member to its Java field so the integer passes across unchanged. NoValue, at -1, names no
 * Java field, while Invalid is 0 and is what default(Encoding) holds. The enum is not marked
 * Flags, and its members are single values, not bits.
 */
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	public enum Encoding {
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField=" null")]
		NoValue = -1,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_INVALID")]
		Invalid = 0,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_PCM_8BIT")]
		Pcm8bit = 3,
		/// <summary>
		/// Member order is not value order: Pcm16bit is 2 while Pcm8bit is 3, and the AAC, AC3 and
		/// DTS members are interleaved, so never infer a value from position.
		/// </summary>
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_PCM_16BIT")]
		Pcm16bit = 2,
		/// <summary>
		/// The large values are not independent bits: Pcm32bit (0x30000000) equals
		/// Pcm16bitBigEndian (0x10000000) | Pcm24bit (0x20000000). Testing an Encoding with &amp;
		/// or HasFlag therefore gives wrong answers; compare with == instead.
		/// </summary>
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_PCM_16BIT_BIG_ENDIAN")]
		Pcm16bitBigEndian = 268435456,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_PCM_24BIT")]
		Pcm24bit = 536870912,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_PCM_32BIT")]
		Pcm32bit = 805306368,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_PCM_FLOAT")]
		PcmFloat = 4,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_MP3")]
		Mp3 = 9,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_AAC_LC")]
		AacLc = 10,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_AAC_HE_V1")]
		AacHeV1 = 11,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_AAC_HE_V2")]
		AacHeV2 = 12,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_AAC_XHE")]
		AacXhe = 16,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_AAC_ELD")]
		AacEld = 15,
		/// <summary>
		/// AacErBsac is 0x40000000 and shares no bits with the three large PCM values above.
		/// </summary>
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_AAC_ER_BSAC")]
		AacErBsac = 1073741824,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_AC3")]
		Ac3 = 5,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_E_AC3")]
		EAc3 = 6,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_E_AC3_JOC")]
		EAc3Joc = 18,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_AC4")]
		Ac4 = 17,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_DTS")]
		Dts = 7,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_DTS_HD")]
		DtsHd = 8,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.ENCODING_DOLBY_TRUEHD")]
		DolbyTruehd = 14,
	}
}
