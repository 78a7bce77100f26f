// Stand-in for the types of the LaunchDarkly Android SDK 2.x (Java) that its binding, part 011, names and
// does not hold (the binding generator made them from the Java library). Compiled into 011.
// No JVM: plain peers (handle zero). The user builder keeps its values on the managed side.
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace Com.Launchdarkly.Android
{
	[Register ("com/launchdarkly/android/LDClientInterface", "", "Com.Launchdarkly.Android.ILDClientInterfaceInvoker")]
	public partial interface ILDClientInterface : IJavaObject, IJavaPeerable, global::Java.IO.ICloseable
	{
		IConnectionInformation ConnectionInformation { get; }
		bool IsDisableBackgroundPolling { get; }
		bool IsInitialized { get; }
		bool IsOffline { get; }
		string Version { get; }
		IDictionary<string, object> AllFlags ();
		global::Java.Lang.Boolean BoolVariation (string p0, global::Java.Lang.Boolean p1);
		EvaluationDetail BoolVariationDetail (string p0, global::Java.Lang.Boolean p1);
		global::Java.Lang.Float FloatVariation (string p0, global::Java.Lang.Float p1);
		EvaluationDetail FloatVariationDetail (string p0, global::Java.Lang.Float p1);
		void Flush ();
		global::Java.Util.Concurrent.IFuture Identify (LDUser p0);
		global::Java.Lang.Integer IntVariation (string p0, global::Java.Lang.Integer p1);
		EvaluationDetail IntVariationDetail (string p0, global::Java.Lang.Integer p1);
		void RegisterAllFlagsListener (ILDAllFlagsListener p0);
		void RegisterFeatureFlagListener (string p0, IFeatureFlagChangeListener p1);
		void RegisterStatusListener (ILDStatusListener p0);
		void SetOffline ();
		void SetOnline ();
		string StringVariation (string p0, string p1);
		EvaluationDetail StringVariationDetail (string p0, string p1);
		void Track (string p0);
		void UnregisterAllFlagsListener (ILDAllFlagsListener p0);
		void UnregisterFeatureFlagListener (string p0, IFeatureFlagChangeListener p1);
		void UnregisterStatusListener (ILDStatusListener p0);
	}

	[Register ("com/launchdarkly/android/FeatureFlagChangeListener", "", "Com.Launchdarkly.Android.IFeatureFlagChangeListenerInvoker")]
	public partial interface IFeatureFlagChangeListener : IJavaObject, IJavaPeerable
	{
		void OnFeatureFlagChange (string p0);
	}

	[Register ("com/launchdarkly/android/LDAllFlagsListener", "", "Com.Launchdarkly.Android.ILDAllFlagsListenerInvoker")]
	public partial interface ILDAllFlagsListener : IJavaObject, IJavaPeerable
	{
	}

	[Register ("com/launchdarkly/android/LDStatusListener", "", "Com.Launchdarkly.Android.ILDStatusListenerInvoker")]
	public partial interface ILDStatusListener : IJavaObject, IJavaPeerable
	{
		void OnConnectionModeChanged (IConnectionInformation p0);
		void OnInternalFailure (LDFailure p0);
	}

	[Register ("com/launchdarkly/android/ConnectionInformation", "", "Com.Launchdarkly.Android.IConnectionInformationInvoker")]
	public partial interface IConnectionInformation : IJavaObject, IJavaPeerable
	{
		ConnectionInformationConnectionMode ConnectionMode { get; }
	}

	/// <summary>The client's connection modes (a Java enum): one instance each.</summary>
	[Register ("com/launchdarkly/android/ConnectionInformation$ConnectionMode", DoNotGenerateAcw = true)]
	public sealed partial class ConnectionInformationConnectionMode : global::Java.Lang.Enum
	{
		ConnectionInformationConnectionMode () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }

		public static ConnectionInformationConnectionMode BackgroundDisabled { get; } = new ConnectionInformationConnectionMode ();
		public static ConnectionInformationConnectionMode BackgroundPolling { get; } = new ConnectionInformationConnectionMode ();
		public static ConnectionInformationConnectionMode Offline { get; } = new ConnectionInformationConnectionMode ();
		public static ConnectionInformationConnectionMode Polling { get; } = new ConnectionInformationConnectionMode ();
		public static ConnectionInformationConnectionMode SetOffline { get; } = new ConnectionInformationConnectionMode ();
		public static ConnectionInformationConnectionMode Shutdown { get; } = new ConnectionInformationConnectionMode ();
		public static ConnectionInformationConnectionMode Streaming { get; } = new ConnectionInformationConnectionMode ();
	}

	[Register ("com/launchdarkly/android/LDFailure", DoNotGenerateAcw = true)]
	public partial class LDFailure : global::Java.Lang.Exception
	{
		public LDFailure (string message) : base (message) { }
		protected LDFailure (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/launchdarkly/android/EvaluationDetail", DoNotGenerateAcw = true)]
	public partial class EvaluationDetail : global::Java.Lang.Object
	{
		protected EvaluationDetail (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	/// <summary>The user flags are evaluated for: a key and attributes, made by its builder.</summary>
	[Register ("com/launchdarkly/android/LDUser", DoNotGenerateAcw = true)]
	public partial class LDUser : global::Java.Lang.Object
	{
		readonly string key;
		readonly Dictionary<string, object> attributes;

		LDUser (string key, Dictionary<string, object> attributes)
		{
			this.key = key;
			this.attributes = attributes;
		}

		[Register ("com/launchdarkly/android/LDUser$Builder", DoNotGenerateAcw = true)]
		public partial class Builder : global::Java.Lang.Object
		{
			readonly string key;
			readonly Dictionary<string, object> attributes = new Dictionary<string, object> ();

			public Builder (string key)
			{
				this.key = key;
			}

			Builder Set (string name, object value)
			{
				attributes [name] = value;
				return this;
			}

			public Builder Anonymous (bool anonymous) => Set ("anonymous", anonymous);
			public Builder Avatar (string s) => Set ("avatar", s);
			public Builder Country (string s) => Set ("country", s);
			public Builder Email (string email) => Set ("email", email);
			public Builder FirstName (string firstName) => Set ("firstName", firstName);
			public Builder LastName (string lastName) => Set ("lastName", lastName);
			public Builder Name (string s) => Set ("name", s);
			/// <summary>
			/// Custom attributes go into the same dictionary as the built-in ones in this stub, so
			/// Custom with a name such as "email" replaces the email set by Email; the library
			/// keeps custom attributes in a map of their own.
			/// </summary>
			public Builder Custom (string k, string v) => Set (k, v);

			public LDUser Build () => new LDUser (key, new Dictionary<string, object> (attributes));
		}
	}
}

namespace Com.Launchdarkly.Android.Flagstore
{
	[Register ("com/launchdarkly/android/flagstore/Flag", DoNotGenerateAcw = true)]
	public partial class Flag : global::Java.Lang.Object
	{
		protected Flag (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }
	}

	[Register ("com/launchdarkly/android/flagstore/FlagStore", "", "Com.Launchdarkly.Android.Flagstore.IFlagStoreInvoker")]
	public partial interface IFlagStore : IJavaObject, IJavaPeerable
	{
	}

	public partial class StoreUpdatedEventArgs : EventArgs
	{
		public StoreUpdatedEventArgs (IList<global::Android.Util.Pair> p0)
		{
			P0 = p0;
		}

		public IList<global::Android.Util.Pair> P0 { get; }
	}
}
