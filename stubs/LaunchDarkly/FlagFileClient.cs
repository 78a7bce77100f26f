// Stand-in for the LaunchDarkly Android SDK 2.x (Java) behind its binding, part 011: the library and its
// flag service are not here. The binding's calls reach this code through the Android stand-in's
// Java.Interop hook (JniManagedClasses): LDConfig.Builder builds a config, LDClient.Init gives the one
// client (LDClient.Get and GetForMobileKey give it too), and the client serves its flags from a JSON flag
// file ({"flag-key": value, ...}) named by FlagFile.Path (none by default: every variation answers the
// caller's fallback). The file is read at Init and again at each Identify, as the library fetches the
// user's flags; listeners of a flag whose value changed are then called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Runtime;
using Java.Interop;
using Newtonsoft.Json.Linq;

namespace System.Runtime.CompilerServices
{
	[AttributeUsage (AttributeTargets.Method, Inherited = false)]
	sealed class ModuleInitializerAttribute : Attribute
	{
	}
}

namespace Com.Launchdarkly.Android
{
	/// <summary>The flag file's setting: a path, from the environment variable LD_FLAG_FILE unless the host sets it.</summary>
	public static class FlagFile
	{
		public static string Path { get; set; } = Environment.GetEnvironmentVariable ("LD_FLAG_FILE");

		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void RegisterJavaClasses ()
		{
			JniManagedClasses.Register ("com/launchdarkly/android/LDClient", new ClientClass ());
			JniManagedClasses.Register ("com/launchdarkly/android/LDConfig$Builder", new ConfigBuilderClass ());
		}

		/// <summary>The file's flags; no file set, or none there, gives no flag.</summary>
		internal static Dictionary<string, JToken> Read ()
		{
			var path = Path;
			if (string.IsNullOrEmpty (path) || !File.Exists (path))
				return new Dictionary<string, JToken> ();
			return JObject.Parse (File.ReadAllText (path)).Properties ().ToDictionary (p => p.Name, p => p.Value);
		}

		sealed class ClientClass : JniManagedClass
		{
			public override object InvokeStatic (string encodedMember)
			{
				if (encodedMember.StartsWith ("init.", StringComparison.Ordinal)) {
					var client = FlagFileClient.Init ();
					return encodedMember.EndsWith ("Ljava/util/concurrent/Future;", StringComparison.Ordinal) ? new CompletedFuture () : (object) client;
				}
				// get, getForMobileKey: the one client serves every environment's flags
				return FlagFileClient.Instance;
			}
		}

		/// <summary>Each setter gives the builder back; build gives the config.</summary>
		sealed class ConfigBuilderClass : JniManagedClass
		{
			public override object InvokeInstance (string encodedMember, IJavaPeerable self)
			{
				return encodedMember.StartsWith ("build.", StringComparison.Ordinal) ? new BuiltConfig () : (object) self;
			}
		}

		sealed class BuiltConfig : LDConfig
		{
			internal BuiltConfig () : base (JniManagedClasses.NewHandle (), JniHandleOwnership.DoNotTransfer)
			{
			}
		}
	}

	/// <summary>The client: flags from the flag file, listeners, online state.</summary>
	sealed class FlagFileClient : LDClient
	{
		static readonly object initSync = new object ();

		readonly object sync = new object ();
		readonly List<ILDStatusListener> statusListeners = new List<ILDStatusListener> ();
		readonly List<KeyValuePair<string, IFeatureFlagChangeListener>> flagListeners = new List<KeyValuePair<string, IFeatureFlagChangeListener>> ();
		Dictionary<string, JToken> flags = new Dictionary<string, JToken> ();
		ConnectionInformationConnectionMode mode = ConnectionInformationConnectionMode.Streaming;

		FlagFileClient () : base (JniManagedClasses.NewHandle (), JniHandleOwnership.DoNotTransfer)
		{
		}

		internal static FlagFileClient Instance { get; private set; }

		/// <summary>The library keeps one client: a second init gives the first.</summary>
		internal static FlagFileClient Init ()
		{
			lock (initSync) {
				if (Instance == null) {
					Instance = new FlagFileClient ();
					Instance.Load ();
				}
				return Instance;
			}
		}

		void Load ()
		{
			var loaded = FlagFile.Read ();
			List<KeyValuePair<string, IFeatureFlagChangeListener>> toCall;
			lock (sync) {
				var changed = new HashSet<string> (loaded.Keys.Concat (flags.Keys)
					.Where (key => !(loaded.TryGetValue (key, out var now) && flags.TryGetValue (key, out var before) && JToken.DeepEquals (now, before))));
				flags = loaded;
				toCall = flagListeners.Where (l => changed.Contains (l.Key)).ToList ();
			}
			foreach (var listener in toCall)
				listener.Value.OnFeatureFlagChange (listener.Key);
		}

		JToken Flag (string key)
		{
			lock (sync)
				return key != null && flags.TryGetValue (key, out var value) ? value : null;
		}

		public override bool IsInitialized => true;

		public override bool IsOffline {
			get {
				lock (sync)
					return mode == ConnectionInformationConnectionMode.SetOffline || mode == ConnectionInformationConnectionMode.Shutdown;
			}
		}

		public override IConnectionInformation ConnectionInformation {
			get {
				lock (sync)
					return new ConnectionInformation (mode);
			}
		}

		public override global::Java.Lang.Boolean BoolVariation (string flagKey, global::Java.Lang.Boolean fallback)
		{
			var value = Flag (flagKey);
			return value?.Type == JTokenType.Boolean ? global::Java.Lang.Boolean.ValueOf (value.Value<bool> ()) : fallback;
		}

		public override global::Java.Lang.Integer IntVariation (string flagKey, global::Java.Lang.Integer fallback)
		{
			var value = Flag (flagKey);
			return value?.Type == JTokenType.Integer || value?.Type == JTokenType.Float ? global::Java.Lang.Integer.ValueOf ((int) value.Value<double> ()) : fallback;
		}

		public override global::Java.Lang.Float FloatVariation (string flagKey, global::Java.Lang.Float fallback)
		{
			var value = Flag (flagKey);
			return value?.Type == JTokenType.Integer || value?.Type == JTokenType.Float ? global::Java.Lang.Float.ValueOf (value.Value<float> ()) : fallback;
		}

		/// <summary>A string flag gives its text, a JSON flag (object or array) its JSON.</summary>
		public override string StringVariation (string flagKey, string fallback)
		{
			var value = Flag (flagKey);
			switch (value?.Type) {
			case JTokenType.String:
				return value.Value<string> ();
			case JTokenType.Object:
			case JTokenType.Array:
				return value.ToString (Newtonsoft.Json.Formatting.None);
			default:
				return fallback;
			}
		}

		/// <summary>Switches to the user: their flags are read again; the future is done once they are.</summary>
		public override global::Java.Util.Concurrent.IFuture Identify (LDUser user)
		{
			Load ();
			return new CompletedFuture ();
		}

		public override void RegisterStatusListener (ILDStatusListener listener)
		{
			lock (sync)
				statusListeners.Add (listener);
		}

		public override void UnregisterStatusListener (ILDStatusListener listener)
		{
			lock (sync)
				statusListeners.Remove (listener);
		}

		public override void RegisterFeatureFlagListener (string flagKey, IFeatureFlagChangeListener listener)
		{
			lock (sync)
				flagListeners.Add (new KeyValuePair<string, IFeatureFlagChangeListener> (flagKey, listener));
		}

		public override void UnregisterFeatureFlagListener (string flagKey, IFeatureFlagChangeListener listener)
		{
			lock (sync)
				flagListeners.RemoveAll (l => l.Key == flagKey && l.Value == listener);
		}

		public override void SetOnline () => ChangeMode (ConnectionInformationConnectionMode.Streaming);

		public override void SetOffline () => ChangeMode (ConnectionInformationConnectionMode.SetOffline);

		/// <summary>No analytics events are queued here, so there is nothing to send.</summary>
		public override void Flush ()
		{
		}

		/// <summary>Shuts the client down; the next Init makes a new one.</summary>
		public override void Close ()
		{
			lock (initSync)
				if (Instance == this)
					Instance = null;
			ChangeMode (ConnectionInformationConnectionMode.Shutdown);
		}

		void ChangeMode (ConnectionInformationConnectionMode newMode)
		{
			List<ILDStatusListener> toCall;
			lock (sync) {
				if (mode == newMode)
					return;
				mode = newMode;
				toCall = statusListeners.ToList ();
			}
			var information = new ConnectionInformation (newMode);
			foreach (var listener in toCall)
				listener.OnConnectionModeChanged (information);
		}
	}

	sealed class ConnectionInformation : global::Java.Lang.Object, IConnectionInformation
	{
		internal ConnectionInformation (ConnectionInformationConnectionMode mode)
		{
			ConnectionMode = mode;
		}

		public ConnectionInformationConnectionMode ConnectionMode { get; }
	}

	/// <summary>A future whose work is already done (its result is Java's null, as for Void).</summary>
	sealed class CompletedFuture : global::Java.Lang.Object, global::Java.Util.Concurrent.IFuture
	{
		internal CompletedFuture () : base (JniManagedClasses.NewHandle (), JniHandleOwnership.DoNotTransfer)
		{
		}

		public bool IsCancelled => false;
		public bool IsDone => true;
		public bool Cancel (bool mayInterruptIfRunning) => false;
		public global::Java.Lang.Object Get () => null;
	}
}
