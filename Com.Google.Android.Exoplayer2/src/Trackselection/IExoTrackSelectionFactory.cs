/*
 * Binds the nested Java ExoTrackSelection$Factory, which turns an array of selection definitions
 * into an array of track selections.
 */
namespace Com.Google.Android.Exoplayer2.Trackselection {
	[global::Android.Runtime.Register("com/google/android/exoplayer2/trackselection/ExoTrackSelection$Factory", "", "Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelectionFactoryInvoker")]
	public interface IExoTrackSelectionFactory : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{

		/// <summary>
		/// The leading [ on the first parameter and on the return type is JNI notation for an
		/// array, so definitions arrive and selections return as C# arrays. The other three
		/// parameters are a BandwidthMeter, a MediaSource$MediaPeriodId and a Timeline, in that
		/// order.
		/// </summary>
		[global::Android.Runtime.Register ("createTrackSelections", "([Lcom/google/android/exoplayer2/trackselection/ExoTrackSelection$Definition;Lcom/google/android/exoplayer2/upstream/BandwidthMeter;Lcom/google/android/exoplayer2/source/MediaSource$MediaPeriodId;Lcom/google/android/exoplayer2/Timeline;)[Lcom/google/android/exoplayer2/trackselection/ExoTrackSelection;", "GetCreateTrackSelections_arrayLcom_google_android_exoplayer2_trackselection_ExoTrackSelection_Definition_Lcom_google_android_exoplayer2_upstream_BandwidthMeter_Lcom_google_android_exoplayer2_source_MediaSource_MediaPeriodId_Lcom_google_android_exoplayer2_Timeline_Handler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelectionFactoryInvoker, fenreVio.ExoPlayer")]
		global::Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelection[] CreateTrackSelections (global::Com.Google.Android.Exoplayer2.Trackselection.ExoTrackSelectionDefinition[] p0, global::Com.Google.Android.Exoplayer2.Upstream.IBandwidthMeter p1, global::Com.Google.Android.Exoplayer2.Source.MediaSourceMediaPeriodId p2, global::Com.Google.Android.Exoplayer2.Timeline p3);
	}
}
