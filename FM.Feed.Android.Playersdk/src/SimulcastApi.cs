/*
 * Binds the abstract Java class SimulcastApi. Its only bound member is the static Companion field,
 * which is read through JNI on each access and wrapped as a SimulcastApiCompanion.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;

namespace FM.Feed.Android.Playersdk {
	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='SimulcastApi']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/SimulcastApi", DoNotGenerateAcw=true)]
	public abstract class SimulcastApi : global::Java.Lang.Object {

		static readonly JniPeerMembers _members =
			new XAPeerMembers ("fm/feed/android/playersdk/SimulcastApi", typeof (FM.Feed.Android.Playersdk.SimulcastApi));

		/// <summary>
		/// The constructor is internal, so types in other assemblies cannot derive from this class.
		/// </summary>
		internal SimulcastApi ()
		{
		}
		[Register ("Companion")]
		public static FM.Feed.Android.Playersdk.SimulcastApiCompanion Companion {
			get {
				// The key is the field name Companion and its type, the nested Java class
				// SimulcastApi$Companion.
				const string __id = "Companion.Lfm/feed/android/playersdk/SimulcastApi$Companion;";
				var __rm = _members.StaticFields.GetObjectValue (__id);
				// GetObject takes ownership of the local reference and returns the wrapping peer.
				return global::Java.Lang.Object.GetObject<FM.Feed.Android.Playersdk.SimulcastApiCompanion> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}
	}
}
