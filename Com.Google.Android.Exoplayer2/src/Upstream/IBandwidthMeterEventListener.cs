/*
 * Binds the nested BandwidthMeter$EventListener callback, which is added through
 * IBandwidthMeter.AddEventListener.
 */
namespace Com.Google.Android.Exoplayer2.Upstream {
	[global::Android.Runtime.Register("com/google/android/exoplayer2/upstream/BandwidthMeter$EventListener", "", "Com.Google.Android.Exoplayer2.Upstream.IBandwidthMeterEventListenerInvoker")]
	public interface IBandwidthMeterEventListener : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{

		/// <summary>
		/// "(IJJ)V" means an int followed by two longs, returning nothing: p0 is the int, and p1
		/// and p2 are the longs.
		/// </summary>
		[global::Android.Runtime.Register ("onBandwidthSample", "(IJJ)V", "GetOnBandwidthSample_IJJHandler:Com.Google.Android.Exoplayer2.Upstream.IBandwidthMeterEventListenerInvoker, fenreVio.ExoPlayer")]
		void OnBandwidthSample (int p0, long p1, long p2);
	}
}
