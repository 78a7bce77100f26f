/*
 * Keeps an abstract alias of MixingAudioPlayer, registered to the same Java class; the error-level
 * Obsolete attribute makes any use fail to compile.
 */
using System;
using Android.Runtime;

namespace FM.Feed.Android.Playersdk {

	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MixingAudioPlayer.Consts']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/MixingAudioPlayer", DoNotGenerateAcw=true)]
	[global::System.Obsolete ("Use the 'MixingAudioPlayer' type. This type will be removed in a future release.", true)]
	public abstract class MixingAudioPlayerConsts : global::FM.Feed.Android.Playersdk.MixingAudioPlayer {
		/// <summary>
		/// With only a private constructor, no outside type can instantiate or derive from it.
		/// </summary>
		private MixingAudioPlayerConsts () : base ()
		{
		}
	}
}
