/*
 * Exposes a Java search-results object to C# as a managed peer. Each property calls the matching
 * Java getter through the shared _members table and wraps the returned JNI local reference in a
 * managed model wrapper, so nothing is cached on the managed side. An instance either wraps an
 * existing Java object through the handle constructor or creates a new Java object through the
 * public no-argument constructor.
 */
using System;
using Android.Runtime;
using Java.Interop;



namespace FM.Feed.Android.Playersdk {

	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='SearchResults']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/SearchResults", DoNotGenerateAcw=true)]
	public sealed class SearchResults : global::Java.Lang.Object {
		/// <summary>
		/// JNI class handle for the Java class, taken from _members, so every instance shares one
		/// lookup.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		/// <summary>
		/// Hands the Java.Lang.Object base this type's member table, so base-class JNI calls
		/// resolve against this class.
		/// </summary>
		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		/// <summary>
		/// Reports this binding's JNI class and managed type to the Java.Lang.Object base.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// Wraps an existing Java object; transfer tells the base whether this wrapper takes over
		/// the given reference.
		/// </summary>
		internal SearchResults (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Caches class and method IDs for this Java class; each __id below is a "name.signature"
		/// key resolved against it, so the class path must match the Java class exactly.
		/// </summary>
		internal static readonly JniPeerMembers _members = new XAPeerMembers ("fm/feed/android/playersdk/SearchResults", typeof (SearchResults));
		// Metadata.xml XPath constructor reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='SearchResults']/constructor[@name='SearchResults' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public unsafe SearchResults () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java object is already bound to this instance, so no
			// second one is created.
			if (Handle != IntPtr.Zero)
				return;

			// SetHandle must run between StartCreateInstance and FinishCreateInstance so the
			// finishing step sees this instance's handle; TransferLocalRef makes the wrapper own
			// the new local reference.
			var __r = _members.InstanceMethods.StartCreateInstance ("()V", GetType (), null);
			SetHandle (__r.Handle, JniHandleOwnership.TransferLocalRef);
			_members.InstanceMethods.FinishCreateInstance ("()V", this, null);
		}


		/// <summary>
		/// Each read crosses JNI into getArtistResults; a Java null comes back as null.
		/// </summary>
		public unsafe global::FM.Feed.Android.Playersdk.Models.ArtistResults ArtistResults {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='SearchResults']/method[@name='getArtistResults' and count(parameter)=0]"
			[Register ("getArtistResults", "()Lfm/feed/android/playersdk/models/ArtistResults;", "")]
			get {
				// The key must match the Java method name and JNI signature exactly, or the lookup
				// fails at runtime.
				const string __id = "getArtistResults.()Lfm/feed/android/playersdk/models/ArtistResults;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				// GetObject takes over the local reference returned by the call, so it is not
				// freed here.
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.ArtistResults> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Same JNI getter pattern as ArtistResults; the property name PlayListResults follows the
		/// Java getter getPlayListResults.
		/// </summary>
		public unsafe global::FM.Feed.Android.Playersdk.Models.PlaylistResults PlayListResults {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='SearchResults']/method[@name='getPlayListResults' and count(parameter)=0]"
			[Register ("getPlayListResults", "()Lfm/feed/android/playersdk/models/PlaylistResults;", "")]
			get {
				const string __id = "getPlayListResults.()Lfm/feed/android/playersdk/models/PlaylistResults;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.PlaylistResults> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Same JNI getter pattern as ArtistResults, returning the release results.
		/// </summary>
		public unsafe global::FM.Feed.Android.Playersdk.Models.ReleaseResults ReleaseResults {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='SearchResults']/method[@name='getReleaseResults' and count(parameter)=0]"
			[Register ("getReleaseResults", "()Lfm/feed/android/playersdk/models/ReleaseResults;", "")]
			get {
				const string __id = "getReleaseResults.()Lfm/feed/android/playersdk/models/ReleaseResults;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.ReleaseResults> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Same JNI getter pattern as ArtistResults, returning the station results.
		/// </summary>
		public unsafe global::FM.Feed.Android.Playersdk.Models.StationResults StationResults {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='SearchResults']/method[@name='getStationResults' and count(parameter)=0]"
			[Register ("getStationResults", "()Lfm/feed/android/playersdk/models/StationResults;", "")]
			get {
				const string __id = "getStationResults.()Lfm/feed/android/playersdk/models/StationResults;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.StationResults> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

		/// <summary>
		/// Same JNI getter pattern as ArtistResults, returning the track results.
		/// </summary>
		public unsafe global::FM.Feed.Android.Playersdk.Models.TrackResults TrackResults {
			// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='SearchResults']/method[@name='getTrackResults' and count(parameter)=0]"
			[Register ("getTrackResults", "()Lfm/feed/android/playersdk/models/TrackResults;", "")]
			get {
				const string __id = "getTrackResults.()Lfm/feed/android/playersdk/models/TrackResults;";
				var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
				return global::Java.Lang.Object.GetObject<global::FM.Feed.Android.Playersdk.Models.TrackResults> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
			}
		}

	}
}
