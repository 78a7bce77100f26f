/*
 * Maps the EXTENSION_RENDERER_MODE_ constants of the Java DefaultRenderersFactory class to C#
 * names, with values 0 to 2. Off is 0 and is what default(ExtensionRendererMode) holds.
 */
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	public enum ExtensionRendererMode {
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/DefaultRenderersFactory.EXTENSION_RENDERER_MODE_OFF")]
		Off = 0,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/DefaultRenderersFactory.EXTENSION_RENDERER_MODE_ON")]
		On = 1,
		[global::Android.Runtime.IntDefinitionAttribute((string)null, JniField="com/google/android/exoplayer2/DefaultRenderersFactory.EXTENSION_RENDERER_MODE_PREFER")]
		Prefer = 2,
	}
}
