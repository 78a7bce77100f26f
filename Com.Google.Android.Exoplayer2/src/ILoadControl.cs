using System;
using Android.Runtime;

namespace Com.Google.Android.Exoplayer2
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LoadControl']"
	[global::Android.Runtime.Register ("com/google/android/exoplayer2/LoadControl", "", "Com.Google.Android.Exoplayer2.ILoadControlInvoker")]
	public interface ILoadControl : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable {
		
		/// <summary>
		/// Implementations written in C# are called from Java through the connector named after the
		/// colon, which resolves ILoadControlInvoker in fenreVio.ExoPlayer. Renaming either one
		/// breaks these callbacks at run time, not at build time. Allocator is getter only and
		/// returns the bound IAllocator interface.
		/// </summary>
		global::Com.Google.Android.Exoplayer2.Upstream.IAllocator Allocator {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LoadControl']/method[@name='getAllocator' and count(parameter)=0]"
			[Register ("getAllocator", "()Lcom/google/android/exoplayer2/upstream/Allocator;", "GetGetAllocatorHandler:Com.Google.Android.Exoplayer2.ILoadControlInvoker, fenreVio.ExoPlayer")]
			get;
		}

		/// <summary>
		/// The value is in microseconds as a Java long, so keeping 30 seconds behind the playhead
		/// is 30_000_000, not 30_000. Its partner RetainBackBufferFromKeyframe is a method rather
		/// than a property because its name has no get or is prefix. An implementation has to
		/// supply both separately.
		/// </summary>
		long BackBufferDurationUs {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LoadControl']/method[@name='getBackBufferDurationUs' and count(parameter)=0]"
			[Register ("getBackBufferDurationUs", "()J", "GetGetBackBufferDurationUsHandler:Com.Google.Android.Exoplayer2.ILoadControlInvoker, fenreVio.ExoPlayer")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LoadControl']/method[@name='onPrepared' and count(parameter)=0]"
		[Register ("onPrepared", "()V", "GetOnPreparedHandler:Com.Google.Android.Exoplayer2.ILoadControlInvoker, fenreVio.ExoPlayer")]
		void OnPrepared ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LoadControl']/method[@name='onReleased' and count(parameter)=0]"
		[Register ("onReleased", "()V", "GetOnReleasedHandler:Com.Google.Android.Exoplayer2.ILoadControlInvoker, fenreVio.ExoPlayer")]
		void OnReleased ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LoadControl']/method[@name='onStopped' and count(parameter)=0]"
		[Register ("onStopped", "()V", "GetOnStoppedHandler:Com.Google.Android.Exoplayer2.ILoadControlInvoker, fenreVio.ExoPlayer")]
		void OnStopped ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LoadControl']/method[@name='onTracksSelected' and count(parameter)=3 and parameter[1][@type='com.google.android.exoplayer2.Renderer[]'] and parameter[2][@type='com.google.android.exoplayer2.source.TrackGroupArray'] and parameter[3][@type='com.google.android.exoplayer2.trackselection.ExoTrackSelection[]']]"
		[Register ("onTracksSelected", "([Lcom/google/android/exoplayer2/Renderer;Lcom/google/android/exoplayer2/source/TrackGroupArray;[Lcom/google/android/exoplayer2/trackselection/ExoTrackSelection;)V", "GetOnTracksSelected_arrayLcom_google_android_exoplayer2_Renderer_Lcom_google_android_exoplayer2_source_TrackGroupArray_arrayLcom_google_android_exoplayer2_trackselection_ExoTrackSelection_Handler:Com.Google.Android.Exoplayer2.ILoadControlInvoker, fenreVio.ExoPlayer")]
		void OnTracksSelected (global::Com.Google.Android.Exoplayer2.IRenderer[] p0, global::Com.Google.Android.Exoplayer2.Source.TrackGroupArray p1, global::Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelection[] p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LoadControl']/method[@name='retainBackBufferFromKeyframe' and count(parameter)=0]"
		[Register ("retainBackBufferFromKeyframe", "()Z", "GetRetainBackBufferFromKeyframeHandler:Com.Google.Android.Exoplayer2.ILoadControlInvoker, fenreVio.ExoPlayer")]
		bool RetainBackBufferFromKeyframe ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LoadControl']/method[@name='shouldContinueLoading' and count(parameter)=3 and parameter[1][@type='long'] and parameter[2][@type='long'] and parameter[3][@type='float']]"
		[Register ("shouldContinueLoading", "(JJF)Z", "GetShouldContinueLoading_JJFHandler:Com.Google.Android.Exoplayer2.ILoadControlInvoker, fenreVio.ExoPlayer")]
		bool ShouldContinueLoading (long p0, long p1, float p2);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2']/interface[@name='LoadControl']/method[@name='shouldStartPlayback' and count(parameter)=4 and parameter[1][@type='long'] and parameter[2][@type='float'] and parameter[3][@type='boolean'] and parameter[4][@type='long']]"
		[Register ("shouldStartPlayback", "(JFZJ)Z", "GetShouldStartPlayback_JFZJHandler:Com.Google.Android.Exoplayer2.ILoadControlInvoker, fenreVio.ExoPlayer")]
		bool ShouldStartPlayback (long p0, float p1, bool p2, long p3);

	}
}
