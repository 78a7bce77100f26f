/*
 * Binds the Java interface com/google/android/exoplayer2/LivePlaybackSpeedControl to C#, so Java
 * can call a C# implementation and C# can call a Java one through the same members. Each member
 * carries a Register attribute with the Java method name, its JNI signature and a connector
 * resolved on ILivePlaybackSpeedControlInvoker in fenreVio.ExoPlayer. The signatures fix the types
 * that cross the boundary: Java long maps to C# long, float to float and void to void. The
 * interface holds no state of its own; any state lives in the implementing object.
 */
using System;
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LivePlaybackSpeedControl']"
	[global::Android.Runtime.Register ("com/google/android/exoplayer2/LivePlaybackSpeedControl", "", "Com.Google.Android.Exoplayer2.ILivePlaybackSpeedControlInvoker")]
	public interface ILivePlaybackSpeedControl : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
		
		/// <summary>
		/// Getter only, with signature "()J", so it hands back a Java long as a C# long. A long
		/// goes the other way only through SetTargetLiveOffsetOverrideUs, whose "(J)V" signature
		/// takes one long and returns nothing.
		/// </summary>
		long TargetLiveOffsetUs {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LivePlaybackSpeedControl']/method[@name='getTargetLiveOffsetUs' and count(parameter)=0]"
			[Register ("getTargetLiveOffsetUs", "()J", "GetGetTargetLiveOffsetUsHandler:Com.Google.Android.Exoplayer2.ILivePlaybackSpeedControlInvoker, fenreVio.ExoPlayer")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LivePlaybackSpeedControl']/method[@name='getAdjustedPlaybackSpeed' and count(parameter)=2 and parameter[1][@type='long'] and parameter[2][@type='long']]"
		[Register ("getAdjustedPlaybackSpeed", "(JJ)F", "GetGetAdjustedPlaybackSpeed_JJHandler:Com.Google.Android.Exoplayer2.ILivePlaybackSpeedControlInvoker, fenreVio.ExoPlayer")]
		float GetAdjustedPlaybackSpeed (long p0, long p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LivePlaybackSpeedControl']/method[@name='notifyRebuffer' and count(parameter)=0]"
		[Register ("notifyRebuffer", "()V", "GetNotifyRebufferHandler:Com.Google.Android.Exoplayer2.ILivePlaybackSpeedControlInvoker, fenreVio.ExoPlayer")]
		void NotifyRebuffer ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LivePlaybackSpeedControl']/method[@name='setLiveConfiguration' and count(parameter)=1 and parameter[1][@type='com.google.android.exoplayer2.MediaItem.LiveConfiguration']]"
		[Register ("setLiveConfiguration", "(Lcom/google/android/exoplayer2/MediaItem$LiveConfiguration;)V", "GetSetLiveConfiguration_Lcom_google_android_exoplayer2_MediaItem_LiveConfiguration_Handler:Com.Google.Android.Exoplayer2.ILivePlaybackSpeedControlInvoker, fenreVio.ExoPlayer")]
		void SetLiveConfiguration (global::Com.Google.Android.Exoplayer2.MediaItem.LiveConfiguration p0);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LivePlaybackSpeedControl']/method[@name='setTargetLiveOffsetOverrideUs' and count(parameter)=1 and parameter[1][@type='long']]"
		[Register ("setTargetLiveOffsetOverrideUs", "(J)V", "GetSetTargetLiveOffsetOverrideUs_JHandler:Com.Google.Android.Exoplayer2.ILivePlaybackSpeedControlInvoker, fenreVio.ExoPlayer")]
		void SetTargetLiveOffsetOverrideUs (long p0);

	}
}
