/*
 * Binds the Java BandwidthMeter: a long bitrate estimate, a TransferListener, and registration of
 * event listeners that Java calls back through OnBandwidthSample.
 */
namespace Com.Google.Android.Exoplayer2.Upstream {
	[global::Android.Runtime.Register("com/google/android/exoplayer2/upstream/BandwidthMeter", "", "Com.Google.Android.Exoplayer2.Upstream.IBandwidthMeterInvoker")]
	public interface IBandwidthMeter : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{
		/// <summary>
		/// A "()J" getter surfaced as a read-only long property.
		/// </summary>
		long BitrateEstimate {
			[global::Android.Runtime.Register ("getBitrateEstimate", "()J", "GetGetBitrateEstimateHandler:Com.Google.Android.Exoplayer2.Upstream.IBandwidthMeterInvoker, fenreVio.ExoPlayer")] get;
		}
		/// <summary>
		/// The TransferListener comes back as an interface peer, so calls on it go through that
		/// interface's own invoker.
		/// </summary>
		global::Com.Google.Android.Exoplayer2.Upstream.ITransferListener TransferListener {
			[global::Android.Runtime.Register ("getTransferListener", "()Lcom/google/android/exoplayer2/upstream/TransferListener;", "GetGetTransferListenerHandler:Com.Google.Android.Exoplayer2.Upstream.IBandwidthMeterInvoker, fenreVio.ExoPlayer")] get;
		}

		/// <summary>
		/// Takes an Android.OS.Handler first and then the BandwidthMeter$EventListener; both cross
		/// JNI as object peers.
		/// </summary>
		[global::Android.Runtime.Register ("addEventListener", "(Landroid/os/Handler;Lcom/google/android/exoplayer2/upstream/BandwidthMeter$EventListener;)V", "GetAddEventListener_Landroid_os_Handler_Lcom_google_android_exoplayer2_upstream_BandwidthMeter_EventListener_Handler:Com.Google.Android.Exoplayer2.Upstream.IBandwidthMeterInvoker, fenreVio.ExoPlayer")]
		void AddEventListener (global::Android.OS.Handler p0, global::Com.Google.Android.Exoplayer2.Upstream.IBandwidthMeterEventListener p1);

		/// <summary>
		/// Takes only the listener, not the Handler that was passed to AddEventListener.
		/// </summary>
		[global::Android.Runtime.Register ("removeEventListener", "(Lcom/google/android/exoplayer2/upstream/BandwidthMeter$EventListener;)V", "GetRemoveEventListener_Lcom_google_android_exoplayer2_upstream_BandwidthMeter_EventListener_Handler:Com.Google.Android.Exoplayer2.Upstream.IBandwidthMeterInvoker, fenreVio.ExoPlayer")]
		void RemoveEventListener (global::Com.Google.Android.Exoplayer2.Upstream.IBandwidthMeterEventListener p0);
	}
}
