/*
 * Maps the Java C.CRYPTO_MODE_ constants to C# names, with values 0 to 2. Unencrypted is 0, so it
 * is also what default(CryptoMode) yields.
 */
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	public enum CryptoMode {
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.CRYPTO_MODE_UNENCRYPTED")]
		Unencrypted = 0,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.CRYPTO_MODE_AES_CTR")]
		AesCtr = 1,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/C.CRYPTO_MODE_AES_CBC")]
		AesCbc = 2,
	}
}
