/*
 * Binds the Java TrackSelection: its TrackGroup, a length, and lookups between selection indices,
 * formats and indices within the track group.
 */
namespace Com.Google.Android.Exoplayer2.Trackselection {
	[global::Android.Runtime.Register("com/google/android/exoplayer2/trackselection/TrackSelection", "", "Com.Google.Android.Exoplayer2.Trackselection.ITrackSelectionInvoker")]
	public interface ITrackSelection : global::Android.Runtime.IJavaObject, global::System.IDisposable
		, global::Java.Interop.IJavaPeerable
	{
		global::Com.Google.Android.Exoplayer2.Source.TrackGroup TrackGroup {
			[global::Android.Runtime.Register ("getTrackGroup", "()Lcom/google/android/exoplayer2/source/TrackGroup;", "GetGetTrackGroupHandler:Com.Google.Android.Exoplayer2.Trackselection.ITrackSelectionInvoker, fenreVio.ExoPlayer")] get;
		}

		/// <summary>
		/// "(I)L...Format;" means an int in and a Format out.
		/// </summary>
		[global::Android.Runtime.Register ("getFormat", "(I)Lcom/google/android/exoplayer2/Format;", "GetGetFormat_IHandler:Com.Google.Android.Exoplayer2.Trackselection.ITrackSelectionInvoker, fenreVio.ExoPlayer")]
		global::Com.Google.Android.Exoplayer2.Format GetFormat (int p0);

		/// <summary>
		/// "(I)I" means an int in and an int out, under a different Java name from the indexOf(int)
		/// overload.
		/// </summary>
		[global::Android.Runtime.Register ("getIndexInTrackGroup", "(I)I", "GetGetIndexInTrackGroup_IHandler:Com.Google.Android.Exoplayer2.Trackselection.ITrackSelectionInvoker, fenreVio.ExoPlayer")]
		int GetIndexInTrackGroup (int p0);

		/// <summary>
		/// This is the first of two IndexOf overloads sharing the Java name indexOf; this one takes
		/// a Format.
		/// </summary>
		[global::Android.Runtime.Register ("indexOf", "(Lcom/google/android/exoplayer2/Format;)I", "GetIndexOf_Lcom_google_android_exoplayer2_Format_Handler:Com.Google.Android.Exoplayer2.Trackselection.ITrackSelectionInvoker, fenreVio.ExoPlayer")]
		int IndexOf (global::Com.Google.Android.Exoplayer2.Format p0);

		[global::Android.Runtime.Register ("indexOf", "(I)I", "GetIndexOf_IHandler:Com.Google.Android.Exoplayer2.Trackselection.ITrackSelectionInvoker, fenreVio.ExoPlayer")]
		int IndexOf (int p0);

		/// <summary>
		/// Bound as a method rather than a property because the Java name length has no get prefix.
		/// </summary>
		[global::Android.Runtime.Register ("length", "()I", "GetLengthHandler:Com.Google.Android.Exoplayer2.Trackselection.ITrackSelectionInvoker, fenreVio.ExoPlayer")]
		int Length ();
	}
}
