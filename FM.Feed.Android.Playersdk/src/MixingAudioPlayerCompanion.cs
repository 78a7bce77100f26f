/*
 * Managed peer for the Java Companion nested class of MixingAudioPlayer. It carries the same four
 * completion-code values as compile-time constants, so reading them makes no JNI call. It also
 * carries the plumbing that ties the peer to its Java class. An instance comes from
 * MixingAudioPlayer.Companion, which wraps an existing Java handle through the internal
 * constructor.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace FM.Feed.Android.Playersdk {
	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MixingAudioPlayer.Companion']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/MixingAudioPlayer$Companion", DoNotGenerateAcw=true)]
	public sealed class MixingAudioPlayerCompanion : global::Java.Lang.Object {

		/// <summary>
		/// Class handle taken from _members; new hides the base member of the same name.
		/// </summary>
		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "_members.JniPeerType is guaranteed to have its type preserved via the DynamicallyAccessedMembers attribute on _members.")]
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage ("Trimming", "IL2026:RequiresUnreferencedCode", Justification = "_members.ManagedPeerType is guaranteed to have its type preserved via the DynamicallyAccessedMembers attribute on _members.")]
		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer decides whether this peer takes ownership of
		/// it.
		/// </summary>
		internal MixingAudioPlayerCompanion (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
		/// <summary>
		/// Peer description through which the class handle and managed type above are resolved.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/MixingAudioPlayer$Companion", typeof (MixingAudioPlayerCompanion));

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MixingAudioPlayer.Companion']/field[@name='PLAY_COMPLETION_ERROR']"
		[Register ("PLAY_COMPLETION_ERROR")]
		public const int PlayCompletionError = (int) 3;

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MixingAudioPlayer.Companion']/field[@name='PLAY_COMPLETION_FLUSHED']"
		[Register ("PLAY_COMPLETION_FLUSHED")]
		public const int PlayCompletionFlushed = (int) 2;

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MixingAudioPlayer.Companion']/field[@name='PLAY_COMPLETION_REACHED_END']"
		[Register ("PLAY_COMPLETION_REACHED_END")]
		public const int PlayCompletionReachedEnd = (int) 0;

		// Metadata.xml XPath field reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='MixingAudioPlayer.Companion']/field[@name='PLAY_COMPLETION_SKIPPED']"
		[Register ("PLAY_COMPLETION_SKIPPED")]
		public const int PlayCompletionSkipped = (int) 1;
	}
}
