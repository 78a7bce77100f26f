/*
 * An obsolete alias registered to the same Java class as SimulcastApi. Obsolete with error set to
 * true makes any use of it a compile error, and its private constructor blocks instances.
 */
using Android.Runtime;

namespace FM.Feed.Android.Playersdk {
	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='SimulcastApi']"
	[Register ("fm/feed/android/playersdk/SimulcastApi", DoNotGenerateAcw=true)]
	[global::System.Obsolete ("Use the 'SimulcastApi' type. This type will be removed in a future release.", true)]
	public abstract class SimulcastApiConsts : FM.Feed.Android.Playersdk.SimulcastApi {
		private SimulcastApiConsts ()
		{
		}
	}
}
