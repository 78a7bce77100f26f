#pragma warning disable 1591

namespace FM.Feed.Android.Playersdk
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='fm.feed.android.playersdk']/interface[@name='OutOfMusicListener']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/OutOfMusicListener", DoNotGenerateAcw=true)]
	public partial interface IOutOfMusicListener : global::Android.Runtime.IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/interface[@name='OutOfMusicListener']/method[@name='onOutOfMusic' and count(parameter)=0]"
		[global::Android.Runtime.Register ("onOutOfMusic", "()V", "GetOnOutOfMusicHandler")]
		void OnOutOfMusic ();
	}
}
#pragma warning restore 1591
