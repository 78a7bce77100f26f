/*
 * Binds the Java Allocator. Allocate hands out Allocation objects, the two Release overloads take
 * back one Allocation or an array of them, and Trim takes no arguments. Two int properties report
 * allocation sizes.
 */
namespace Com.Google.Android.Exoplayer2.Upstream {
	[global::Android.Runtime.Register("com/google/android/exoplayer2/upstream/Allocator", "", "Com.Google.Android.Exoplayer2.Upstream.IAllocatorInvoker")]
	public interface IAllocator : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{
		/// <summary>
		/// Both properties come from Java getters with the signature "()I" and surface as read-only
		/// C# int properties.
		/// </summary>
		int IndividualAllocationLength {
			[global::Android.Runtime.Register ("getIndividualAllocationLength", "()I", "GetGetIndividualAllocationLengthHandler:Com.Google.Android.Exoplayer2.Upstream.IAllocatorInvoker, fenreVio.ExoPlayer")] get;
		}
		int TotalBytesAllocated {
			[global::Android.Runtime.Register ("getTotalBytesAllocated", "()I", "GetGetTotalBytesAllocatedHandler:Com.Google.Android.Exoplayer2.Upstream.IAllocatorInvoker, fenreVio.ExoPlayer")] get;
		}

		[global::Android.Runtime.Register ("allocate", "()Lcom/google/android/exoplayer2/upstream/Allocation;", "GetAllocateHandler:Com.Google.Android.Exoplayer2.Upstream.IAllocatorInvoker, fenreVio.ExoPlayer")]
		global::Com.Google.Android.Exoplayer2.Upstream.Allocation Allocate ();

		/// <summary>
		/// Release(Allocation) and Release(Allocation[]) share the Java name release. Their
		/// signatures differ only by the [ array marker, and each has its own handler.
		/// </summary>
		[global::Android.Runtime.Register ("release", "(Lcom/google/android/exoplayer2/upstream/Allocation;)V", "GetRelease_Lcom_google_android_exoplayer2_upstream_Allocation_Handler:Com.Google.Android.Exoplayer2.Upstream.IAllocatorInvoker, fenreVio.ExoPlayer")]
		void Release (global::Com.Google.Android.Exoplayer2.Upstream.Allocation p0);

		/// <summary>
		/// This is the array overload; its handler name spells the array as arrayL to keep it
		/// distinct.
		/// </summary>
		[global::Android.Runtime.Register ("release", "([Lcom/google/android/exoplayer2/upstream/Allocation;)V", "GetRelease_arrayLcom_google_android_exoplayer2_upstream_Allocation_Handler:Com.Google.Android.Exoplayer2.Upstream.IAllocatorInvoker, fenreVio.ExoPlayer")]
		void Release (global::Com.Google.Android.Exoplayer2.Upstream.Allocation[] p0);

		/// <summary>
		/// "()V" means no arguments and no result.
		/// </summary>
		[global::Android.Runtime.Register ("trim", "()V", "GetTrimHandler:Com.Google.Android.Exoplayer2.Upstream.IAllocatorInvoker, fenreVio.ExoPlayer")]
		void Trim ();
	}
}
