// Stand-in for the Feed.fm music SDK's simulcast streamer (Java), which binding part 008 names nowhere and
// 019 drives. No JVM and no stream: a plain peer that lets the caller run; Connect and Disconnect do nothing,
// so no state or play is ever reported (State and CurrentItem stay null) and Volume is only kept.
using System;
using Android.Runtime;

namespace FM.Feed.Android.Playersdk
{
	[Register ("fm/feed/android/playersdk/FeedSimulcastStreamer", DoNotGenerateAcw = true)]
	public partial class FeedSimulcastStreamer : global::Java.Lang.Object
	{
		public FeedSimulcastStreamer (global::Android.Content.Context context, string token, ISimulcastEventListener listener)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }

		public global::FM.Feed.Android.Playersdk.Models.Play CurrentItem { get; private set; }

		public SimulcastPlaybackState State { get; private set; }

		public float Volume { get; set; }

		public void Connect () { }

		public void Disconnect () { }
	}
}
