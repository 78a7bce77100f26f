/*
 * Exposes a Java HLS chunk extractor to managed code as an interface. A Register attribute binds
 * each member to a Java name, a JNI signature and a handler on the named invoker type. Calls from
 * C# reach the Java object through that invoker, and the interface adds no managed logic of its
 * own.
 */
namespace Com.Google.Android.Exoplayer2.Source.Hls {
	/// <summary>
	/// The third argument names the invoker type used when a Java object implementing this
	/// interface is wrapped. That string must match the invoker type's actual name.
	/// </summary>
	[global::Android.Runtime.Register("com/google/android/exoplayer2/source/hls/HlsMediaChunkExtractor", "", "Com.Google.Android.Exoplayer2.Source.Hls.IHlsMediaChunkExtractorInvoker")]
	public interface IHlsMediaChunkExtractor : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{
		/// <summary>
		/// "()Z" is the JNI signature for a method that takes no arguments and returns a Java
		/// boolean, which becomes a read-only C# bool property here.
		/// </summary>
		bool IsPackedAudioExtractor {
			[global::Android.Runtime.Register ("isPackedAudioExtractor", "()Z", "GetIsPackedAudioExtractorHandler:Com.Google.Android.Exoplayer2.Source.Hls.IHlsMediaChunkExtractorInvoker, fenreVio.ExoPlayer")] get;
		}
		bool IsReusable {
			[global::Android.Runtime.Register ("isReusable", "()Z", "GetIsReusableHandler:Com.Google.Android.Exoplayer2.Source.Hls.IHlsMediaChunkExtractorInvoker, fenreVio.ExoPlayer")] get;
		}
		/// <summary>
		/// Init takes an ExtractorOutput and returns void, shown by the trailing V. The L...; form
		/// is how JNI spells an object parameter by its class path.
		/// </summary>
		[global::Android.Runtime.Register ("init", "(Lcom/google/android/exoplayer2/extractor/ExtractorOutput;)V", "GetInit_Lcom_google_android_exoplayer2_extractor_ExtractorOutput_Handler:Com.Google.Android.Exoplayer2.Source.Hls.IHlsMediaChunkExtractorInvoker, fenreVio.ExoPlayer")]
		void Init (Com.Google.Android.Exoplayer2.Extractor.IExtractorOutput p0);
		[global::Android.Runtime.Register ("onTruncatedSegmentParsed", "()V", "GetOnTruncatedSegmentParsedHandler:Com.Google.Android.Exoplayer2.Source.Hls.IHlsMediaChunkExtractorInvoker, fenreVio.ExoPlayer")]
		void OnTruncatedSegmentParsed ();
		/// <summary>
		/// Read maps to a Java method that takes an ExtractorInput and returns a boolean, so the
		/// result crosses JNI as a primitive.
		/// </summary>
		[global::Android.Runtime.Register ("read", "(Lcom/google/android/exoplayer2/extractor/ExtractorInput;)Z", "GetRead_Lcom_google_android_exoplayer2_extractor_ExtractorInput_Handler:Com.Google.Android.Exoplayer2.Source.Hls.IHlsMediaChunkExtractorInvoker, fenreVio.ExoPlayer")]
		bool Read (Com.Google.Android.Exoplayer2.Extractor.IExtractorInput p0);
		/// <summary>
		/// Recreate returns the Java HlsMediaChunkExtractor type, surfaced as this same interface,
		/// so the result is another peer reached through the same invoker.
		/// </summary>
		[global::Android.Runtime.Register ("recreate", "()Lcom/google/android/exoplayer2/source/hls/HlsMediaChunkExtractor;", "GetRecreateHandler:Com.Google.Android.Exoplayer2.Source.Hls.IHlsMediaChunkExtractorInvoker, fenreVio.ExoPlayer")]
		global::Com.Google.Android.Exoplayer2.Source.Hls.IHlsMediaChunkExtractor Recreate ();
	}
}
