/*
 * Wraps the Java object SimulcastApi$Companion so .NET code can reach the OkHttp client it
 * exposes. The OkHttpClient getter calls the Java getOkHttpClient method through this type's own
 * lookup table and wraps the result as a Square.OkHttp3.OkHttpClient peer.
 */
using System;
using Android.Runtime;
using Java.Interop;
using Java.Lang;
using Square.OkHttp3;

namespace FM.Feed.Android.Playersdk {
	// Metadata.xml XPath class reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='SimulcastApi']/class[@name='Companion']"
	[global::Android.Runtime.Register ("fm/feed/android/playersdk/SimulcastApi$Companion", DoNotGenerateAcw=true)]
	public sealed class SimulcastApiCompanion : global::Java.Lang.Object {
		// Metadata.xml XPath method reference: path="/api/package[@name='fm.feed.android.playersdk']/class[@name='SimulcastApi']/class[@name='Companion']/method[@name='getOkHttpClient' and count(parameter)=0]"
		public unsafe global::Square.OkHttp3.OkHttpClient OkHttpClient {
			[Register ("getOkHttpClient", "()Lokhttp3/OkHttpClient;", "")]
			get {
				// The descriptor ()Lokhttp3/OkHttpClient; means no arguments, returning the Java
				// OkHttpClient class that the Square.OkHttp3 binding wraps.
				const string __id = "getOkHttpClient.()Lokhttp3/OkHttpClient;";
				try {
					// A nonvirtual instance call on the companion object that this peer wraps; the
					// local reference it returns is handed to GetObject, which takes ownership of
					// it.
					var __rm = _members.InstanceMethods.InvokeNonvirtualObjectMethod (__id, this, null);
					return global::Java.Lang.Object.GetObject<global::Square.OkHttp3.OkHttpClient> (__rm.Handle, JniHandleOwnership.TransferLocalRef);
				} finally {
				}
			}
		}

		/// <summary>
		/// Its own table, bound to the Java class SimulcastApi$Companion, which is separate from
		/// the one SimulcastApi uses.
		/// </summary>
		internal static readonly JniPeerMembers _members =
			new XAPeerMembers ("fm/feed/android/playersdk/SimulcastApi$Companion", typeof (SimulcastApiCompanion));

		internal static new IntPtr class_ref {
			get {
				return _members.JniPeerType.PeerReference.Handle;
			}
		}

		public override global::Java.Interop.JniPeerMembers JniPeerMembers {
			get { return _members; }
		}

		protected override IntPtr ThresholdClass {
			get { return _members.JniPeerType.PeerReference.Handle; }
		}

		protected override global::System.Type ThresholdType {
			get { return _members.ManagedPeerType; }
		}

		/// <summary>
		/// The only constructor, and it is internal; instances come from wrapping a Java reference,
		/// as the SimulcastApi.Companion getter does.
		/// </summary>
		internal SimulcastApiCompanion (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}
	}
}
