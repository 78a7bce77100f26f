/*
 * Exposes the Java ControlDispatcher interface to C#, where each dispatch method takes the target
 * IPlayer and returns a bool. Register attributes pair every member with its Java method name and
 * JNI signature. Calls on a Java-backed object go through the invoker type named on the interface.
 * Java calls into a C# implementation are routed by the handler string in each member's attribute,
 * so these strings must stay exact or the lookup fails at run time. Warning 1591 is turned off
 * because the public members carry no XML doc comments.
 */
#pragma warning disable 1591

using System;
using Android.Runtime;
using Java.Interop;

namespace Com.Google.Android.Exoplayer2 {
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='ControlDispatcher']"
	[Register ("com/google/android/exoplayer2/ControlDispatcher", "", "Com.Google.Android.Exoplayer2.IControlDispatcherInvoker")]
	public interface IControlDispatcher : IJavaObject, IDisposable, IJavaPeerable {
		
		/// <summary>
		/// Read-only properties map to Java getters; the "()Z" signature means the getter takes no
		/// arguments and returns a boolean.
		/// </summary>
		bool IsFastForwardEnabled {
			[Register ("isFastForwardEnabled", "()Z", "GetIsFastForwardEnabledHandler:Com.Google.Android.Exoplayer2.IControlDispatcherInvoker, fenreVio.ExoPlayer")] get;
		}

		bool IsRewindEnabled {
			[Register ("isRewindEnabled", "()Z", "GetIsRewindEnabledHandler:Com.Google.Android.Exoplayer2.IControlDispatcherInvoker, fenreVio.ExoPlayer")] get;
		}

		[Register ("dispatchFastForward", "(Lcom/google/android/exoplayer2/Player;)Z", "GetDispatchFastForward_Lcom_google_android_exoplayer2_Player_Handler:Com.Google.Android.Exoplayer2.IControlDispatcherInvoker, fenreVio.ExoPlayer")]
		bool DispatchFastForward (IPlayer p0);

		[Register ("dispatchNext", "(Lcom/google/android/exoplayer2/Player;)Z", "GetDispatchNext_Lcom_google_android_exoplayer2_Player_Handler:Com.Google.Android.Exoplayer2.IControlDispatcherInvoker, fenreVio.ExoPlayer")]
		bool DispatchNext (IPlayer p0);

		[Register ("dispatchPrepare", "(Lcom/google/android/exoplayer2/Player;)Z", "GetDispatchPrepare_Lcom_google_android_exoplayer2_Player_Handler:Com.Google.Android.Exoplayer2.IControlDispatcherInvoker, fenreVio.ExoPlayer")]
		bool DispatchPrepare (IPlayer p0);

		[Register ("dispatchPrevious", "(Lcom/google/android/exoplayer2/Player;)Z", "GetDispatchPrevious_Lcom_google_android_exoplayer2_Player_Handler:Com.Google.Android.Exoplayer2.IControlDispatcherInvoker, fenreVio.ExoPlayer")]
		bool DispatchPrevious (IPlayer p0);

		[Register ("dispatchRewind", "(Lcom/google/android/exoplayer2/Player;)Z", "GetDispatchRewind_Lcom_google_android_exoplayer2_Player_Handler:Com.Google.Android.Exoplayer2.IControlDispatcherInvoker, fenreVio.ExoPlayer")]
		bool DispatchRewind (IPlayer p0);

		[Register ("dispatchSeekTo", "(Lcom/google/android/exoplayer2/Player;IJ)Z", "GetDispatchSeekTo_Lcom_google_android_exoplayer2_Player_IJHandler:Com.Google.Android.Exoplayer2.IControlDispatcherInvoker, fenreVio.ExoPlayer")]
		bool DispatchSeekTo (IPlayer p0, int p1, long p2);

		[Register ("dispatchSetPlayWhenReady", "(Lcom/google/android/exoplayer2/Player;Z)Z", "GetDispatchSetPlayWhenReady_Lcom_google_android_exoplayer2_Player_ZHandler:Com.Google.Android.Exoplayer2.IControlDispatcherInvoker, fenreVio.ExoPlayer")]
		bool DispatchSetPlayWhenReady (IPlayer p0, bool p1);

		/// <summary>
		/// PlaybackParameters is passed as a Java object reference, the L...; form in the
		/// signature, so the C# argument must be a bound Java object.
		/// </summary>
		[Register ("dispatchSetPlaybackParameters", "(Lcom/google/android/exoplayer2/Player;Lcom/google/android/exoplayer2/PlaybackParameters;)Z", "GetDispatchSetPlaybackParameters_Lcom_google_android_exoplayer2_Player_Lcom_google_android_exoplayer2_PlaybackParameters_Handler:Com.Google.Android.Exoplayer2.IControlDispatcherInvoker, fenreVio.ExoPlayer")]
		bool DispatchSetPlaybackParameters (IPlayer p0, PlaybackParameters p1);

		[Register ("dispatchSetRepeatMode", "(Lcom/google/android/exoplayer2/Player;I)Z", "GetDispatchSetRepeatMode_Lcom_google_android_exoplayer2_Player_IHandler:Com.Google.Android.Exoplayer2.IControlDispatcherInvoker, fenreVio.ExoPlayer")]
		bool DispatchSetRepeatMode (IPlayer player, [global::Android.Runtime.GeneratedEnum] RepeatMode repeatMode);

		[Register ("dispatchSetShuffleModeEnabled", "(Lcom/google/android/exoplayer2/Player;Z)Z", "GetDispatchSetShuffleModeEnabled_Lcom_google_android_exoplayer2_Player_ZHandler:Com.Google.Android.Exoplayer2.IControlDispatcherInvoker, fenreVio.ExoPlayer")]
		bool DispatchSetShuffleModeEnabled (IPlayer p0, bool p1);

		[Register ("dispatchStop", "(Lcom/google/android/exoplayer2/Player;Z)Z", "GetDispatchStop_Lcom_google_android_exoplayer2_Player_ZHandler:Com.Google.Android.Exoplayer2.IControlDispatcherInvoker, fenreVio.ExoPlayer")]
		bool DispatchStop (IPlayer p0, bool p1);

	}
}
