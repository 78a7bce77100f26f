/*
 * Exposes the Java ExoTrackSelection interface to .NET and lets managed types implement it.
 * Members without a body are bound by their Register attributes to handlers on
 * IExoTrackSelectionInvoker. The four default methods have bodies that call the Java
 * implementation through the shared _members table. For calls coming from Java, each Get...Handler
 * method builds a marshalling delegate once and caches it in a static field. That delegate runs an
 * n_ method, which turns the raw JNI handles into managed peers and calls the interface member, so
 * Java reaches whatever the managed implementation provides.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Google.Android.Exoplayer2.Trackselection
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']"
	[Register ("com/google/android/exoplayer2/trackselection/ExoTrackSelection", "", "Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelectionInvoker")]
	public interface IExoTrackSelection : global::Java.Interop.IJavaPeerable, ITrackSelection
	{
		/// <summary>
		/// Member table tied to the Java type name. Every default method below finds its Java
		/// method through this table by a "name.signature" string, which must match the Java method
		/// name and JNI signature exactly.
		/// </summary>
		private static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/exoplayer2/trackselection/ExoTrackSelection", typeof (IExoTrackSelection), true);

		/// <summary>
		/// Cached callback delegates, one per default method. Each field starts null and is filled
		/// the first time its Get...Handler method is asked for it.
		/// </summary>
		private static Delegate cb_onDiscontinuity;
		private static Delegate cb_onPlayWhenReadyChanged_Z;
		private static Delegate cb_onRebuffer;
		private static Delegate cb_shouldCancelChunkLoad_JLcom_google_android_exoplayer2_source_chunk_Chunk_Ljava_util_List_;

		/// <summary>
		/// The Register attribute maps this getter to Java getSelectedFormat, which takes no
		/// arguments and returns a Format.
		/// </summary>
		Com.Google.Android.Exoplayer2.Format SelectedFormat {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']/method[@name='getSelectedFormat' and count(parameter)=0]"
			[Register ("getSelectedFormat", "()Lcom/google/android/exoplayer2/Format;", "GetGetSelectedFormatHandler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelectionInvoker, fenreVio.ExoPlayer")]
			get;
		}

		/// <summary>
		/// Maps to Java getSelectedIndex, which returns an int (signature ()I).
		/// </summary>
		int SelectedIndex {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']/method[@name='getSelectedIndex' and count(parameter)=0]"
			[Register ("getSelectedIndex", "()I", "GetGetSelectedIndexHandler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelectionInvoker, fenreVio.ExoPlayer")]
			get;
		}

		/// <summary>
		/// A separate Java method from getSelectedIndex, so the two getters map to different Java
		/// calls even though both return an int.
		/// </summary>
		int SelectedIndexInTrackGroup {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']/method[@name='getSelectedIndexInTrackGroup' and count(parameter)=0]"
			[Register ("getSelectedIndexInTrackGroup", "()I", "GetGetSelectedIndexInTrackGroupHandler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelectionInvoker, fenreVio.ExoPlayer")]
			get;
		}

		/// <summary>
		/// Typed as Java.Lang.Object because the Java method returns a plain java.lang.Object;
		/// callers must cast it to whatever concrete type the implementation supplies.
		/// </summary>
		Java.Lang.Object SelectionData {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']/method[@name='getSelectionData' and count(parameter)=0]"
			[Register ("getSelectionData", "()Ljava/lang/Object;", "GetGetSelectionDataHandler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelectionInvoker, fenreVio.ExoPlayer")]
			get;
		}

		/// <summary>
		/// The Java getter returns an int (signature ()I), which the binding exposes as the
		/// SelectionReason type rather than a raw number.
		/// </summary>
		Com.Google.Android.Exoplayer2.Trackselection.SelectionReason SelectionReason {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']/method[@name='getSelectionReason' and count(parameter)=0]"
			[Register ("getSelectionReason", "()I", "GetGetSelectionReasonHandler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelectionInvoker, fenreVio.ExoPlayer")]
			get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']/method[@name='blacklist' and count(parameter)=2 and parameter[1][@type='int'] and parameter[2][@type='long']]"
		[Register ("blacklist", "(IJ)Z", "GetBlacklist_IJHandler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelectionInvoker, fenreVio.ExoPlayer")]
		bool Blacklist (int p0, long p1);

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']/method[@name='disable' and count(parameter)=0]"
		[Register ("disable", "()V", "GetDisableHandler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelectionInvoker, fenreVio.ExoPlayer")]
		void Disable ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']/method[@name='enable' and count(parameter)=0]"
		[Register ("enable", "()V", "GetEnableHandler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelectionInvoker, fenreVio.ExoPlayer")]
		void Enable ();

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']/method[@name='evaluateQueueSize' and count(parameter)=2 and parameter[1][@type='long'] and parameter[2][@type='java.util.List&lt;com.google.android.exoplayer2.source.chunk.MediaChunk&gt;']]"
		[Register ("evaluateQueueSize", "(JLjava/util/List;)I", "GetEvaluateQueueSize_JLjava_util_List_Handler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelectionInvoker, fenreVio.ExoPlayer")]
		int EvaluateQueueSize (long p0, IList<Com.Google.Android.Exoplayer2.Source.Chunk.MediaChunk> p1);

		/// <summary>
		/// Named in the Register attribute of OnDiscontinuity, which is how the Java method is
		/// linked to the native callback built here.
		/// </summary>
		private static Delegate GetOnDiscontinuityHandler ()
		{
			// Builds the wrapper delegate only on first request; later requests return the same
			// instance, and the static field keeps it reachable.
			if (cb_onDiscontinuity == null)
				cb_onDiscontinuity = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_OnDiscontinuity));
			return cb_onDiscontinuity;
		}

		/// <summary>
		/// Callback entered from Java with the JNI environment and the receiver's handle. Its shape
		/// (two pointers, void result) matches _JniMarshal_PP_V and the ()V signature.
		/// </summary>
		private static void n_OnDiscontinuity (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves the incoming reference owned by the JNI caller, so obtaining
			// the managed peer does not take over or delete it.
			var __this = global::Java.Lang.Object.GetObject<IExoTrackSelection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnDiscontinuity ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']/method[@name='onDiscontinuity' and count(parameter)=0]"
		[Register ("onDiscontinuity", "()V", "GetOnDiscontinuityHandler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelection, fenreVio.ExoPlayer")]
		public unsafe void OnDiscontinuity ()
		{
			// Passes a null argument pointer because onDiscontinuity takes no parameters. The call
			// dispatches virtually, so an override in the Java object runs instead of the
			// interface default.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("onDiscontinuity.()V", this, null);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']/method[@name='onPlaybackSpeed' and count(parameter)=1 and parameter[1][@type='float']]"
		[Register ("onPlaybackSpeed", "(F)V", "GetOnPlaybackSpeed_FHandler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelectionInvoker, fenreVio.ExoPlayer")]
		void OnPlaybackSpeed (float p0);

		/// <summary>
		/// Same lazy caching as the other handlers, for the (Z)V callback.
		/// </summary>
		private static Delegate GetOnPlayWhenReadyChanged_ZHandler ()
		{
			if (cb_onPlayWhenReadyChanged_Z == null)
				cb_onPlayWhenReadyChanged_Z = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPZ_V (n_OnPlayWhenReadyChanged_Z));
			return cb_onPlayWhenReadyChanged_Z;
		}

		/// <summary>
		/// The Java boolean arrives already as a bool, so only the receiver handle needs converting
		/// to a managed peer.
		/// </summary>
		private static void n_OnPlayWhenReadyChanged_Z (IntPtr jnienv, IntPtr native__this, bool playWhenReady)
		{
			var __this = global::Java.Lang.Object.GetObject<IExoTrackSelection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnPlayWhenReadyChanged (playWhenReady);
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']/method[@name='onPlayWhenReadyChanged' and count(parameter)=1 and parameter[1][@type='boolean']]"
		[Register ("onPlayWhenReadyChanged", "(Z)V", "GetOnPlayWhenReadyChanged_ZHandler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelection, fenreVio.ExoPlayer")]
		public unsafe void OnPlayWhenReadyChanged (bool playWhenReady)
		{
			// Reserves one stack slot for the single boolean argument; the buffer lasts only for
			// this call, which is as long as the invocation reads it.
			JniArgumentValue* __args = stackalloc JniArgumentValue [1];
			__args [0] = new JniArgumentValue (playWhenReady);
			_members.InstanceMethods.InvokeVirtualVoidMethod ("onPlayWhenReadyChanged.(Z)V", this, __args);
		}

		/// <summary>
		/// Lazily creates and caches the delegate for the onRebuffer callback.
		/// </summary>
		private static Delegate GetOnRebufferHandler ()
		{
			if (cb_onRebuffer == null)
				cb_onRebuffer = JNINativeWrapper.CreateDelegate (new _JniMarshal_PP_V (n_OnRebuffer));
			return cb_onRebuffer;
		}

		/// <summary>
		/// Resolves the managed peer for the Java receiver and forwards the parameterless callback
		/// to it.
		/// </summary>
		private static void n_OnRebuffer (IntPtr jnienv, IntPtr native__this)
		{
			var __this = global::Java.Lang.Object.GetObject<IExoTrackSelection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.OnRebuffer ();
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']/method[@name='onRebuffer' and count(parameter)=0]"
		[Register ("onRebuffer", "()V", "GetOnRebufferHandler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelection, fenreVio.ExoPlayer")]
		public unsafe void OnRebuffer ()
		{
			// Null argument pointer, as onRebuffer takes no parameters.
			_members.InstanceMethods.InvokeVirtualVoidMethod ("onRebuffer.()V", this, null);
		}

		/// <summary>
		/// The _JniMarshal_PPJLL_Z shape is environment, receiver, a long, two object references,
		/// and a boolean result, which matches the Java signature registered below.
		/// </summary>
		private static Delegate GetShouldCancelChunkLoad_JLcom_google_android_exoplayer2_source_chunk_Chunk_Ljava_util_List_Handler ()
		{
			if (cb_shouldCancelChunkLoad_JLcom_google_android_exoplayer2_source_chunk_Chunk_Ljava_util_List_ == null)
				cb_shouldCancelChunkLoad_JLcom_google_android_exoplayer2_source_chunk_Chunk_Ljava_util_List_ = JNINativeWrapper.CreateDelegate (new _JniMarshal_PPJLL_Z (n_ShouldCancelChunkLoad_JLcom_google_android_exoplayer2_source_chunk_Chunk_Ljava_util_List_));
			return cb_shouldCancelChunkLoad_JLcom_google_android_exoplayer2_source_chunk_Chunk_Ljava_util_List_;
		}

		/// <summary>
		/// Returns the managed implementation's answer directly to Java as the boolean result of
		/// shouldCancelChunkLoad.
		/// </summary>
		private static bool n_ShouldCancelChunkLoad_JLcom_google_android_exoplayer2_source_chunk_Chunk_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, long playbackPositionUs, IntPtr native_loadingChunk, IntPtr native_queue)
		{
			var __this = global::Java.Lang.Object.GetObject<IExoTrackSelection> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// This GetObject overload takes no JNI environment. It wraps the chunk reference
			// without taking ownership of it.
			var loadingChunk = global::Java.Lang.Object.GetObject<Com.Google.Android.Exoplayer2.Source.Chunk.Chunk> (native_loadingChunk, JniHandleOwnership.DoNotTransfer);
			// Presents the Java List<? extends MediaChunk> as a JavaList of MediaChunk, so it fits
			// the IList parameter of ShouldCancelChunkLoad.
			var queue = JavaList<Com.Google.Android.Exoplayer2.Source.Chunk.MediaChunk>.FromJniHandle (native_queue, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.ShouldCancelChunkLoad (playbackPositionUs, loadingChunk, queue);
			return __ret;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']/method[@name='shouldCancelChunkLoad' and count(parameter)=3 and parameter[1][@type='long'] and parameter[2][@type='com.google.android.exoplayer2.source.chunk.Chunk'] and parameter[3][@type='java.util.List&lt;? extends com.google.android.exoplayer2.source.chunk.MediaChunk&gt;']]"
		[Register ("shouldCancelChunkLoad", "(JLcom/google/android/exoplayer2/source/chunk/Chunk;Ljava/util/List;)Z", "GetShouldCancelChunkLoad_JLcom_google_android_exoplayer2_source_chunk_Chunk_Ljava_util_List_Handler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelection, fenreVio.ExoPlayer")]
		public unsafe bool ShouldCancelChunkLoad (long playbackPositionUs, Com.Google.Android.Exoplayer2.Source.Chunk.Chunk loadingChunk, IList<Com.Google.Android.Exoplayer2.Source.Chunk.MediaChunk> queue)
		{
			// The managed list is turned into a local JNI reference before the try block, so the
			// finally block can release it on every path once it exists.
			IntPtr native_queue = JavaList<Com.Google.Android.Exoplayer2.Source.Chunk.MediaChunk>.ToLocalJniHandle (queue);
			try {
				JniArgumentValue* __args = stackalloc JniArgumentValue [3];
				__args [0] = new JniArgumentValue (playbackPositionUs);
				// A null loadingChunk is passed to Java as a null reference (IntPtr.Zero) instead
				// of reading Handle from a null object.
				__args [1] = new JniArgumentValue (loadingChunk == null ? IntPtr.Zero : loadingChunk.Handle);
				__args [2] = new JniArgumentValue (native_queue);
				// The three arguments go in the order of the JNI signature: long position, Chunk,
				// then List.
				bool __ret = _members.InstanceMethods.InvokeVirtualBooleanMethod ("shouldCancelChunkLoad.(JLcom/google/android/exoplayer2/source/chunk/Chunk;Ljava/util/List;)Z", this, __args);
				return __ret;
			} finally {
				// Releases the local reference made by ToLocalJniHandle even if the Java call
				// throws, so repeated calls do not pile up local references.
				JNIEnv.DeleteLocalRef (native_queue);
				// Keeps the managed wrappers reachable until the Java call has returned, so the
				// garbage collector cannot collect them and release their handles while Java is
				// still using them.
				GC.KeepAlive (loadingChunk);
				GC.KeepAlive (queue);
			}
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.google.android.exoplayer2.trackselection']/interface[@name='ExoTrackSelection']/method[@name='updateSelectedTrack' and count(parameter)=5 and parameter[1][@type='long'] and parameter[2][@type='long'] and parameter[3][@type='long'] and parameter[4][@type='java.util.List&lt;? extends com.google.android.exoplayer2.source.chunk.MediaChunk&gt;'] and parameter[5][@type='com.google.android.exoplayer2.source.chunk.MediaChunkIterator[]']]"
		[Register ("updateSelectedTrack", "(JJJLjava/util/List;[Lcom/google/android/exoplayer2/source/chunk/MediaChunkIterator;)V", "GetUpdateSelectedTrack_JJJLjava_util_List_arrayLcom_google_android_exoplayer2_source_chunk_MediaChunkIterator_Handler:Com.Google.Android.Exoplayer2.Trackselection.IExoTrackSelectionInvoker, fenreVio.ExoPlayer")]
		void UpdateSelectedTrack (long p0, long p1, long p2, IList<Com.Google.Android.Exoplayer2.Source.Chunk.MediaChunk> p3, Com.Google.Android.Exoplayer2.Source.Chunk.IMediaChunkIterator[] p4);
	}
}
