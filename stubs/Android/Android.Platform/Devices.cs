// Stand-in for the device APIs (Mono.Android): Bluetooth, Wi-Fi, network state, audio, USB, power. There is
// no radio or audio hardware here: an adapter is present, off until turned on, no device is bonded or found,
// the USB bus holds only what the host attaches (HostEnvironment.AttachUsbDevice), audio focus is granted and volumes are kept; the network is reported
// connected (the machine's own). These are quiet stand-ins, so the app's code runs past them.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Runtime;

namespace Android.Bluetooth
{
	public enum Bond
	{
		None = 10,
		Bonding = 11,
		Bonded = 12,
	}

	public enum State
	{
		Disconnected = 0,
		Connected = 2,
		Off = 10,
		On = 12,
	}

	public enum ProfileType
	{
		Headset = 1,
		A2dp = 2,
	}

	public enum ProfileState
	{
		Disconnected = 0,
		Connecting = 1,
		Connected = 2,
	}

	public enum MajorDeviceClass
	{
		AudioVideo = 1024,
		Uncategorized = 7936,
	}

	public enum DeviceClass
	{
		AudioVideoHeadphones = 1048,
		AudioVideoWearableHeadset = 1028,
	}

	[Register ("android/bluetooth/BluetoothClass", DoNotGenerateAcw = true)]
	public sealed partial class BluetoothClass : Java.Lang.Object
	{
		internal BluetoothClass () { }
		public MajorDeviceClass MajorDeviceClass => MajorDeviceClass.Uncategorized;
		public DeviceClass DeviceClass => 0;
		public bool HasService (int service) => false;
	}

	[Register ("android/bluetooth/BluetoothDevice", DoNotGenerateAcw = true)]
	public sealed partial class BluetoothDevice : Java.Lang.Object, Android.OS.IParcelable
	{
		public const string ActionFound = "android.bluetooth.device.action.FOUND";
		public const string ActionBondStateChanged = "android.bluetooth.device.action.BOND_STATE_CHANGED";
		public const string ExtraDevice = "android.bluetooth.device.extra.DEVICE";
		public const string ExtraRssi = "android.bluetooth.device.extra.RSSI";

		internal BluetoothDevice (string address) { Address = address; }

		public string Address { get; }
		public string Name => null;
		public Bond BondState => Bond.None;
		public BluetoothClass BluetoothClass { get; } = new BluetoothClass ();
		public BluetoothDeviceType Type => BluetoothDeviceType.Unknown;

		/// <summary>No radio: bonding cannot start.</summary>
		public bool CreateBond () => false;
	}

	public enum BluetoothDeviceType
	{
		Unknown = 0,
	}

	public static partial class BluetoothProfile
	{
		public const string ExtraState = "android.bluetooth.profile.extra.STATE";
		public const string ExtraPreviousState = "android.bluetooth.profile.extra.PREVIOUS_STATE";
	}

	[Register ("android/bluetooth/BluetoothProfile", "", "Android.Bluetooth.IBluetoothProfileInvoker")]
	public partial interface IBluetoothProfile : IJavaObject
	{
		IList<BluetoothDevice> ConnectedDevices { get; }
		ProfileState GetConnectionState (BluetoothDevice device);
	}

	[Register ("android/bluetooth/BluetoothProfile$ServiceListener", "", "Android.Bluetooth.IBluetoothProfileServiceListenerInvoker")]
	public partial interface IBluetoothProfileServiceListener : IJavaObject
	{
		void OnServiceConnected (ProfileType profile, IBluetoothProfile proxy);
		void OnServiceDisconnected (ProfileType profile);
	}

	[Register ("android/bluetooth/BluetoothHeadset", DoNotGenerateAcw = true)]
	public sealed partial class BluetoothHeadset : Java.Lang.Object, IBluetoothProfile
	{
		public const string ActionConnectionStateChanged = "android.bluetooth.headset.profile.action.CONNECTION_STATE_CHANGED";
		internal BluetoothHeadset () { }
		/// <summary>
		/// Always an empty list, because no device ever connects in this stub; Android lists the
		/// headsets that are connected.
		/// </summary>
		public IList<BluetoothDevice> ConnectedDevices => new List<BluetoothDevice> ();
		public ProfileState GetConnectionState (BluetoothDevice device) => ProfileState.Disconnected;
	}

	[Register ("android/bluetooth/BluetoothA2dp", DoNotGenerateAcw = true)]
	public sealed partial class BluetoothA2dp : Java.Lang.Object, IBluetoothProfile
	{
		public const string ActionConnectionStateChanged = "android.bluetooth.a2dp.profile.action.CONNECTION_STATE_CHANGED";
		internal BluetoothA2dp () { }
		public IList<BluetoothDevice> ConnectedDevices => new List<BluetoothDevice> ();
		public ProfileState GetConnectionState (BluetoothDevice device) => ProfileState.Disconnected;
	}

	/// <summary>The Bluetooth adapter: present, off until the app turns it on; it finds and bonds nothing.</summary>
	[Register ("android/bluetooth/BluetoothAdapter", DoNotGenerateAcw = true)]
	public sealed partial class BluetoothAdapter : Java.Lang.Object
	{
		public const string ActionStateChanged = "android.bluetooth.adapter.action.STATE_CHANGED";
		public const string ActionDiscoveryFinished = "android.bluetooth.adapter.action.DISCOVERY_FINISHED";
		public const string ActionConnectionStateChanged = "android.bluetooth.adapter.action.CONNECTION_STATE_CHANGED";
		public const string ExtraState = "android.bluetooth.adapter.extra.STATE";
		public const string ExtraPreviousState = "android.bluetooth.adapter.extra.PREVIOUS_STATE";

		static readonly BluetoothAdapter defaultAdapter = new BluetoothAdapter ();

		BluetoothAdapter () { }

		public static BluetoothAdapter DefaultAdapter => defaultAdapter;

		bool enabled;

		public bool IsEnabled => enabled;
		public bool IsDiscovering { get; private set; }
		public State State => enabled ? State.On : State.Off;
		public string Name => null;
		public string Address => "02:00:00:00:00:00";
		public ICollection<BluetoothDevice> BondedDevices => new List<BluetoothDevice> ();
		/// <summary>
		/// Null even while the adapter is on, where Android gives a scanner once Bluetooth is on,
		/// so LE scanning code meets null here.
		/// </summary>
		public Android.Bluetooth.LE.BluetoothLeScanner BluetoothLeScanner => null;
		public bool Enable () => Turn (true);
		public bool Disable () => Turn (false);
		/// <summary>
		/// On Android, discovery ends by itself after about twelve seconds with DISCOVERY_FINISHED.
		/// Here it stays on until CancelDiscovery or a radio change, no DISCOVERY_STARTED or
		/// DISCOVERY_FINISHED broadcast is sent, and no device is ever found.
		/// </summary>
		public bool StartDiscovery () => IsDiscovering = enabled;
		public bool CancelDiscovery () => !(IsDiscovering = false);

		/// <summary>The radio turned on or off (a change only), told to the app's receivers as Android's state-changed broadcast.</summary>
		bool Turn (bool on)
		{
			if (enabled != on) {
				enabled = on;
				IsDiscovering = false;
				// The broadcast goes straight between Off and On, with no TURNING_ON or
				// TURNING_OFF step. Android sends those first, so receivers that wait for a
				// turning state see none here.
				Android.App.Application.Context?.SendBroadcast (new Intent (ActionStateChanged).PutExtra (ExtraState, (int) State).PutExtra (ExtraPreviousState, (int) (on ? State.Off : State.On)));
			}
			return true;
		}
		public ProfileState GetProfileConnectionState (ProfileType profile) => ProfileState.Disconnected;
		/// <summary>The profile's proxy goes to the listener from the main loop, as Android's bound profile service answers.</summary>
		public bool GetProfileProxy (Context context, IBluetoothProfileServiceListener listener, ProfileType profile)
			=> new Android.OS.Handler (Android.OS.Looper.MainLooper).Post (() => listener.OnServiceConnected (profile, profile == ProfileType.A2dp ? new BluetoothA2dp () : (IBluetoothProfile) new BluetoothHeadset ()));
		/// <summary>Lets go of a proxy that GetProfileProxy gave; there is no bound service to release here.</summary>
		public void CloseProfileProxy (ProfileType profile, IBluetoothProfile proxy) { }
	}

	[Register ("android/bluetooth/BluetoothGattDescriptor", DoNotGenerateAcw = true)]
	public partial class BluetoothGattDescriptor : Java.Lang.Object
	{
		public BluetoothGattDescriptor (Java.Util.UUID uuid, GattDescriptorPermission permissions) { Uuid = uuid; }
		public Java.Util.UUID Uuid { get; }
	}

	[Flags]
	public enum GattDescriptorPermission
	{
		Read = 1,
	}
}

namespace Android.Bluetooth.LE
{
	[Register ("android/bluetooth/le/BluetoothLeScanner", DoNotGenerateAcw = true)]
	public sealed partial class BluetoothLeScanner : Java.Lang.Object
	{
		internal BluetoothLeScanner () { }
		public void StartScan (ScanCallback callback) { }
		public void StopScan (ScanCallback callback) { }
	}

	[Register ("android/bluetooth/le/ScanRecord", DoNotGenerateAcw = true)]
	public sealed partial class ScanRecord : Java.Lang.Object
	{
		internal ScanRecord () { }
		public string DeviceName => null;
		public byte [] GetBytes () => new byte [0];
		public Android.Util.SparseArray ManufacturerSpecificData => new Android.Util.SparseArray ();
		public byte [] GetManufacturerSpecificData (int manufacturerId) => null;
	}
}

namespace Android.Net
{
	public enum ConnectivityType
	{
		Ethernet = 9,
	}

	[Register ("android/net/NetworkInfo", DoNotGenerateAcw = true)]
	public partial class NetworkInfo : Java.Lang.Object, Android.OS.IParcelable
	{
		readonly DetailedState state;
		/// <summary>The host's network (connected), or a Wi-Fi network's in that state (Wi-Fi's state-change broadcast).</summary>
		internal NetworkInfo (DetailedState state = null) { this.state = state ?? DetailedState.Connected; }

		/// <summary>
		/// IsConnected, IsAvailable, Type and GetState stay connected Ethernet even for a
		/// NetworkInfo made with a Connecting or Disconnected detailed state, as Wi-Fi's
		/// STATE_CHANGE broadcast carries. On Android these follow the state and the type is Wi-Fi,
		/// so only GetDetailedState tells the state here.
		/// </summary>
		public bool IsConnected => true;
		public bool IsAvailable => true;
		public ConnectivityType Type => ConnectivityType.Ethernet;
		public string TypeName => "ETHERNET";
		public NetworkInfo.State GetState () => NetworkInfo.State.Connected;
		public DetailedState GetDetailedState () => state;

		[Register ("android/net/NetworkInfo$DetailedState", DoNotGenerateAcw = true)]
		public sealed partial class DetailedState : Java.Lang.Enum
		{
			readonly string name;
			DetailedState (string name) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { this.name = name; }
			public static DetailedState Authenticating { get; } = new DetailedState ("AUTHENTICATING");
			public static DetailedState Blocked { get; } = new DetailedState ("BLOCKED");
			public static DetailedState CaptivePortalCheck { get; } = new DetailedState ("CAPTIVE_PORTAL_CHECK");
			public static DetailedState Connected { get; } = new DetailedState ("CONNECTED");
			public static DetailedState Connecting { get; } = new DetailedState ("CONNECTING");
			public static DetailedState Disconnected { get; } = new DetailedState ("DISCONNECTED");
			public static DetailedState Disconnecting { get; } = new DetailedState ("DISCONNECTING");
			public static DetailedState Failed { get; } = new DetailedState ("FAILED");
			public static DetailedState Idle { get; } = new DetailedState ("IDLE");
			public static DetailedState ObtainingIpaddr { get; } = new DetailedState ("OBTAINING_IPADDR");
			public static DetailedState Scanning { get; } = new DetailedState ("SCANNING");
			public static DetailedState Suspended { get; } = new DetailedState ("SUSPENDED");
			public static DetailedState VerifyingPoorLink { get; } = new DetailedState ("VERIFYING_POOR_LINK");
			public override string ToString () => name;
		}

		[Register ("android/net/NetworkInfo$State", DoNotGenerateAcw = true)]
		public sealed partial class State : Java.Lang.Enum
		{
			State () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }
			public static State Connected { get; } = new State ();
			public static State Connecting { get; } = new State ();
			public static State Disconnected { get; } = new State ();
			public static State Unknown { get; } = new State ();
		}
	}

	public partial class ConnectivityManager
	{
		internal ConnectivityManager () { }
		/// <summary>
		/// Never null: the host's network counts as a connected Ethernet network, where Android
		/// gives null when there is no active network.
		/// </summary>
		public virtual NetworkInfo ActiveNetworkInfo => new NetworkInfo ();
	}

	public abstract partial class Uri
	{
		/// <summary>A URI from its text (kept as given).</summary>
		public static Uri Parse (string uriString) => new StringUri (uriString);


		public abstract string Scheme { get; }
		public abstract string Host { get; }
		public abstract string Path { get; }
		public abstract string Query { get; }
		public abstract string Fragment { get; }
		public abstract IList<string> PathSegments { get; }
		public abstract string GetQueryParameter (string key);

		sealed class StringUri : Uri
		{
			readonly string text;
			readonly System.Uri uri;

			internal StringUri (string text) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
			{
				this.text = text;
				System.Uri.TryCreate (text, UriKind.Absolute, out uri);
			}

			public override string Scheme => uri?.Scheme;
			public override string Host => uri?.Host;
			/// <summary>
			/// For text that System.Uri can't read as absolute, the whole text is the path, query
			/// and fragment included, and Scheme and Host are null. Android's parser splits a
			/// relative reference such as "a/b?x=1" into path "a/b" and query "x=1".
			/// </summary>
			public override string Path => uri == null ? text : System.Uri.UnescapeDataString (uri.AbsolutePath);
			public override string Query => uri == null || uri.Query.Length == 0 ? null : System.Uri.UnescapeDataString (uri.Query.Substring (1));
			/// <summary>
			/// Unlike Path and Query, the fragment comes back still percent-encoded, where
			/// Android's Fragment is decoded.
			/// </summary>
			public override string Fragment => uri == null || uri.Fragment.Length == 0 ? null : uri.Fragment.Substring (1);
			public override IList<string> PathSegments => (Path ?? "").Split (new [] { '/' }, StringSplitOptions.RemoveEmptyEntries);

			public override string GetQueryParameter (string key)
			{
				if (uri == null || uri.Query.Length < 2)
					return null;
				foreach (var pair in uri.Query.Substring (1).Split ('&')) {
					var eq = pair.IndexOf ('=');
					var name = System.Uri.UnescapeDataString (eq < 0 ? pair : pair.Substring (0, eq));
					if (name == key)
						return eq < 0 ? "" : System.Uri.UnescapeDataString (pair.Substring (eq + 1).Replace ('+', ' '));
				}
				return null;
			}

			public override string ToString () => text;
		}
	}
}

namespace Android.Net.Wifi
{
	public enum WifiState
	{
		Disabling = 0,
		Disabled = 1,
		Enabling = 2,
		Enabled = 3,
		Unknown = 4,
	}

	public enum GroupCipherType
	{
		Wep40 = 0,
		Wep104 = 1,
		Tkip = 2,
		Ccmp = 3,
	}

	public enum PairwiseCipherType
	{
		Tkip = 1,
		Ccmp = 2,
	}

	public enum KeyManagementType
	{
		None = 0,
		WpaPsk = 1,
		WpaEap = 2,
		Ieee8021x = 3,
	}

	public enum WifiMode
	{
		FullHighPerf = 3,
	}

	/// <summary>Wi-Fi: off until the app turns it on, its state kept in the device's data folder (as Android keeps it across
	/// restarts) and told to the app's receivers as Android's state-changed broadcast. A scan finds the networks of the host's
	/// --wifi file (none without it); a network the app adds and enables is joined when the key it was given is the network's own.</summary>
	[Register ("android/net/wifi/WifiManager", DoNotGenerateAcw = true)]
	public partial class WifiManager : Java.Lang.Object
	{
		public const string ExtraWifiState = "wifi_state";

		internal WifiManager ()
		{
			StickyBroadcasts.All ["android.net.wifi.WIFI_STATE_CHANGED"] = () => new Intent ("android.net.wifi.WIFI_STATE_CHANGED").PutExtra (ExtraWifiState, (int) WifiState);
		}

		static string StateFile => System.IO.Path.Combine (HostEnvironment.Folder ("system"), "wifi_on");

		public virtual bool IsWifiEnabled => System.IO.File.Exists (StateFile) && System.IO.File.ReadAllText (StateFile) == "1";
		public virtual WifiState WifiState => IsWifiEnabled ? WifiState.Enabled : WifiState.Disabled;
		public virtual bool SetWifiEnabled (bool enabled)
		{
			if (IsWifiEnabled != enabled) {
				System.IO.File.WriteAllText (StateFile, enabled ? "1" : "0");
				// The broadcast jumps straight to Enabled or Disabled, with no Enabling or
				// Disabling step and without the previous-state extra that Android adds.
				Android.App.Application.Context?.SendBroadcast (new Intent ("android.net.wifi.WIFI_STATE_CHANGED").PutExtra (ExtraWifiState, (int) WifiState));
			}
			return true;
		}

		/// <summary>A scan (radio on): its results are told as Android's scan-results broadcast.</summary>
		public virtual bool StartScan ()
		{
			if (IsWifiEnabled)
				Android.App.Application.Context?.SendBroadcast (new Intent ("android.net.wifi.SCAN_RESULTS"));
			return IsWifiEnabled;
		}

		/// <summary>The networks in reach: the --wifi file's lines, "SSID|capabilities|level in dBm|key" (e.g.
		/// "Home|[WPA2-PSK-CCMP][ESS]|-50|secret-pass"; an open network's key is empty).</summary>
		List<(ScanResult Result, string Key)> InReach => !IsWifiEnabled || HostEnvironment.WifiNetworksFile == null ? new List<(ScanResult, string)> ()
			: System.IO.File.ReadAllLines (HostEnvironment.WifiNetworksFile).Select (l => l.Split ('|')).Where (f => f.Length == 4)
				.Select (f => (new ScanResult { Ssid = f [0], Capabilities = f [1], Level = int.Parse (f [2]) }, f [3])).ToList ();

		readonly List<WifiConfiguration> configured = new List<WifiConfiguration> ();
		WifiConfiguration joined;

		public virtual IList<ScanResult> ScanResults => InReach.Select (n => n.Result).ToList ();
		public virtual IList<WifiConfiguration> ConfiguredNetworks { get { lock (configured) return configured.ToList (); } }

		/// <summary>Android refuses a WPA passphrase outside 8 to 63 characters (-1).</summary>
		public virtual int AddNetwork (WifiConfiguration config)
		{
			// Android also takes an unquoted 64-digit hex key, but this length check refuses it
			// with -1 because 64 is over 63.
			if (config.PreSharedKey != null && (config.PreSharedKey.Trim ('"').Length < 8 || config.PreSharedKey.Trim ('"').Length > 63))
				return -1;
			lock (configured) {
				config.NetworkId = configured.Select (c => c.NetworkId + 1).DefaultIfEmpty (0).Max ();
				configured.Add (config);
			}
			return config.NetworkId;
		}

		/// <summary>Enabled to connect: the network is joined (connecting, then connected) when it is in reach and the config's
		/// key (passphrase, WEP key or enterprise password) is its own; a wrong key is the supplicant's authentication error.</summary>
		public virtual bool EnableNetwork (int netId, bool attemptConnect)
		{
			var config = ConfiguredNetworks.FirstOrDefault (c => c.NetworkId == netId);
			var network = InReach.FirstOrDefault (n => "\"" + n.Result.Ssid + "\"" == config?.Ssid);
			if (!attemptConnect || config == null || network.Result == null)
				return config != null;
			TellState (NetworkInfo.DetailedState.Connecting);
			// Only WepKeys[0] is compared, whatever WepTxKeyIndex says, so a WEP network whose key
			// sits at another index fails as a wrong key.
			if ((config.PreSharedKey ?? config.WepKeys [0] ?? config.EnterpriseConfig?.Password ?? "").Trim ('"') != network.Key) {
				Android.App.Application.Context?.SendBroadcast (new Intent ("android.net.wifi.supplicant.STATE_CHANGE").PutExtra ("supplicantError", 1));
				return true;
			}
			joined = config;
			TellState (NetworkInfo.DetailedState.Connected);
			return true;
		}
		public virtual bool RemoveNetwork (int netId) { lock (configured) return configured.RemoveAll (c => c.NetworkId == netId) > 0; }
		public virtual bool DisableNetwork (int netId) => ConfiguredNetworks.Any (c => c.NetworkId == netId);

		static void TellState (NetworkInfo.DetailedState state)
			=> Android.App.Application.Context?.SendBroadcast (new Intent ("android.net.wifi.STATE_CHANGE").PutExtra ("networkInfo", new NetworkInfo (state)));

		/// <summary>The network joined (its SSID quoted, as Android gives it), or none: an empty connection info (network id -1).</summary>
		public virtual WifiInfo ConnectionInfo => joined == null ? new WifiInfo () : new WifiInfo (joined.Ssid, InReach.FirstOrDefault (n => "\"" + n.Result.Ssid + "\"" == joined.Ssid).Result?.Level ?? -127, joined.NetworkId);
		public virtual bool Disconnect ()
		{
			if (joined == null)
				return false;
			joined = null;
			TellState (NetworkInfo.DetailedState.Disconnected);
			return true;
		}
		/// <summary>
		/// Always false and nothing happens, where Android returns true once it starts
		/// reconnecting; SaveConfiguration below likewise always reports failure.
		/// </summary>
		public virtual bool Reconnect () => false;
		public virtual bool SaveConfiguration () => false;
		public static int CalculateSignalLevel (int rssi, int numLevels) => rssi <= -100 ? 0 : rssi >= -55 ? numLevels - 1 : (int) ((rssi + 100) * (numLevels - 1) / 45f);
		public virtual WifiLock CreateWifiLock (WifiMode lockType, string tag) => new WifiLock ();

		[Register ("android/net/wifi/WifiManager$WifiLock", DoNotGenerateAcw = true)]
		public partial class WifiLock : Java.Lang.Object
		{
			internal WifiLock () { }
			public bool IsHeld { get; private set; }
			/// <summary>
			/// Not reference counted: two Acquire calls and one Release leave the lock released,
			/// where Android's default counting keeps it held. SetReferenceCounted is ignored.
			/// </summary>
			public void Acquire () => IsHeld = true;
			public void Release () => IsHeld = false;
			public void SetReferenceCounted (bool refCounted) { }
		}
	}

	[Register ("android/net/wifi/WifiInfo", DoNotGenerateAcw = true)]
	public partial class WifiInfo : Java.Lang.Object
	{
		readonly string ssid;
		readonly int rssi, networkId;
		internal WifiInfo (string ssid = "<unknown ssid>", int rssi = -127, int networkId = -1) { this.ssid = ssid; this.rssi = rssi; this.networkId = networkId; }
		public virtual string SSID => ssid;
		public virtual string BSSID => null;
		public virtual int Rssi => rssi;
		public virtual int IpAddress => 0;
		public virtual int NetworkId => networkId;
		public virtual int Frequency => -1;
		public virtual string MacAddress => "02:00:00:00:00:00";
		/// <summary>
		/// Always Disconnected, even while ConnectionInfo shows a joined network; Android reports
		/// Completed then.
		/// </summary>
		public virtual SupplicantState SupplicantState => SupplicantState.Disconnected;
	}

	public partial class WifiInfo
	{
		public static Android.Net.NetworkInfo.DetailedState GetDetailedStateOf (SupplicantState suppState)
			=> suppState == SupplicantState.Completed ? Android.Net.NetworkInfo.DetailedState.Connected : suppState == SupplicantState.Scanning ? Android.Net.NetworkInfo.DetailedState.Scanning : Android.Net.NetworkInfo.DetailedState.Disconnected;
	}

	[Register ("android/net/wifi/SupplicantState", DoNotGenerateAcw = true)]
	public sealed partial class SupplicantState : Java.Lang.Enum
	{
		SupplicantState () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer) { }
		public static SupplicantState Completed { get; } = new SupplicantState ();
		public static SupplicantState Disconnected { get; } = new SupplicantState ();
		public static SupplicantState Scanning { get; } = new SupplicantState ();
	}

	[Register ("android/net/wifi/ScanResult", DoNotGenerateAcw = true)]
	public partial class ScanResult : Java.Lang.Object
	{
		internal ScanResult () { }
		public string Ssid { get; set; }
		public string Bssid { get; set; }
		public string Capabilities { get; set; }
		public int Level { get; set; }
		public int Frequency { get; set; }
	}

	[Register ("android/net/wifi/WifiConfiguration", DoNotGenerateAcw = true)]
	public partial class WifiConfiguration : Java.Lang.Object
	{
		public WifiConfiguration () { }
		public string Ssid { get; set; }
		public string Bssid { get; set; }
		public string PreSharedKey { get; set; }
		public int NetworkId { get; set; } = -1;
		public bool HiddenSSID { get; set; }
		public IList<string> WepKeys { get; } = new string [4];
		public int WepTxKeyIndex { get; set; }
		public Java.Util.BitSet AllowedKeyManagement { get; } = new Java.Util.BitSet ();
		public Java.Util.BitSet AllowedGroupCiphers { get; } = new Java.Util.BitSet ();
		public Java.Util.BitSet AllowedPairwiseCiphers { get; } = new Java.Util.BitSet ();
		public Java.Util.BitSet AllowedProtocols { get; } = new Java.Util.BitSet ();
		public Java.Util.BitSet AllowedAuthAlgorithms { get; } = new Java.Util.BitSet ();
		public WifiEnterpriseConfig EnterpriseConfig { get; set; } = new WifiEnterpriseConfig ();
	}

	[Register ("android/net/wifi/WifiEnterpriseConfig", DoNotGenerateAcw = true)]
	public partial class WifiEnterpriseConfig : Java.Lang.Object
	{
		public WifiEnterpriseConfig () { }
		public string Identity { get; set; }
		public string Password { get; set; }
		public WifiEapMethod EapMethod { get; set; }
	}

	public enum WifiEapMethod
	{
		Peap = 0,
	}

	public enum WifiPhase2Method
	{
		None = 0,
	}
}

namespace Java.Util
{
	[Register ("java/util/BitSet", DoNotGenerateAcw = true)]
	public partial class BitSet : Java.Lang.Object
	{
		readonly HashSet<int> bits = new HashSet<int> ();
		public BitSet () { }
		public void Set (int bitIndex) => bits.Add (bitIndex);
		public void Clear (int bitIndex) => bits.Remove (bitIndex);
		public void Clear () => bits.Clear ();
		public bool Get (int bitIndex) => bits.Contains (bitIndex);
	}
}

namespace Android.Media
{
	public enum AudioFocus
	{
		Gain = 1,
		Loss = -1,
		LossTransient = -2,
		LossTransientCanDuck = -3,
	}

	public enum AudioFocusRequest
	{
		Failed = 0,
		Granted = 1,
		Delayed = 2,
	}

	[Flags]
	public enum VolumeNotificationFlags
	{
		PlaySound = 4,
	}

	public enum AudioUsageKind
	{
		Media = 1,
	}

	public enum AudioContentType
	{
		Movie = 3,
	}

	/// <summary>Audio: no hardware; focus is granted, volumes are kept (0..15 per stream).</summary>
	[Register ("android/media/AudioManager", DoNotGenerateAcw = true)]
	public partial class AudioManager : Java.Lang.Object
	{
		public const string ActionHeadsetPlug = "android.intent.action.HEADSET_PLUG";

		readonly Dictionary<Stream, int> volumes = new Dictionary<Stream, int> ();

		internal AudioManager () { }

		public virtual int GetStreamVolume (Stream streamType) => volumes.TryGetValue (streamType, out var v) ? v : 7;
		/// <summary>
		/// Every stream has a maximum of 15 here. On Android the maximum varies per stream, with
		/// voice calls, rings and alarms having fewer steps than music.
		/// </summary>
		public virtual int GetStreamMaxVolume (Stream streamType) => 15;
		public virtual void SetStreamVolume (Stream streamType, int index, VolumeNotificationFlags flags) => volumes [streamType] = Math.Max (0, Math.Min (15, index));
		/// <summary>
		/// Focus is always granted and no listener is ever called, so the app never sees the focus
		/// loss Android sends when another app takes audio.
		/// </summary>
		public virtual AudioFocusRequest RequestAudioFocus (IOnAudioFocusChangeListener l, Stream streamType, AudioFocus durationHint) => AudioFocusRequest.Granted;
		public virtual AudioFocusRequest RequestAudioFocus (AudioFocusRequestClass focusRequest) => AudioFocusRequest.Granted;
		public virtual AudioFocusRequest AbandonAudioFocus (IOnAudioFocusChangeListener l) => AudioFocusRequest.Granted;
		public virtual AudioFocusRequest AbandonAudioFocusRequest (AudioFocusRequestClass focusRequest) => AudioFocusRequest.Granted;

		[Register ("android/media/AudioManager$OnAudioFocusChangeListener", "", "Android.Media.AudioManager/IOnAudioFocusChangeListenerInvoker")]
		public partial interface IOnAudioFocusChangeListener : IJavaObject
		{
			void OnAudioFocusChange (AudioFocus focusChange);
		}
	}

	[Register ("android/media/AudioFocusRequest", DoNotGenerateAcw = true)]
	public sealed partial class AudioFocusRequestClass : Java.Lang.Object
	{
		internal AudioFocusRequestClass () { }

		[Register ("android/media/AudioFocusRequest$Builder", DoNotGenerateAcw = true)]
		public sealed partial class Builder : Java.Lang.Object
		{
			public Builder (AudioFocus focusGain) { }
			public Builder SetAudioAttributes (AudioAttributes attributes) => this;
			public Builder SetAcceptsDelayedFocusGain (bool acceptsDelayedFocusGain) => this;
			public Builder SetOnAudioFocusChangeListener (AudioManager.IOnAudioFocusChangeListener listener) => this;
			public AudioFocusRequestClass Build () => new AudioFocusRequestClass ();
		}
	}

	[Register ("android/media/AudioAttributes", DoNotGenerateAcw = true)]
	public sealed partial class AudioAttributes : Java.Lang.Object
	{
		internal AudioAttributes () { }

		[Register ("android/media/AudioAttributes$Builder", DoNotGenerateAcw = true)]
		public partial class Builder : Java.Lang.Object
		{
			public Builder () { }
			public Builder SetUsage (AudioUsageKind usage) => this;
			public Builder SetContentType (AudioContentType contentType) => this;
			public Builder SetLegacyStreamType (Stream streamType) => this;
			public AudioAttributes Build () => new AudioAttributes ();
		}
	}

	/// <summary>No media stack: a player that prepares nothing and plays nothing.</summary>
	[Register ("android/media/MediaPlayer", DoNotGenerateAcw = true)]
	public partial class MediaPlayer : Java.Lang.Object
	{
		public MediaPlayer () { }
		public static MediaPlayer Create (Android.Content.Context context, int resid) => new MediaPlayer ();
		public static MediaPlayer Create (Android.Content.Context context, Android.Net.Uri uri) => new MediaPlayer ();
		public virtual bool IsPlaying => false;
		public virtual bool Looping { get; set; }
		public virtual int Duration => 0;
		public virtual int CurrentPosition => 0;
		public virtual void SetDataSource (string path) { }
		public virtual void SetDataSource (Android.Content.Context context, Android.Net.Uri uri) { }
		public virtual void SetDataSource (Java.IO.FileDescriptor fd) { }
		public virtual void SetAudioAttributes (AudioAttributes attributes) { }
		public virtual void SetVolume (float leftVolume, float rightVolume) { }
		public virtual void Prepare () { }
		/// <summary>
		/// Prepared and Completion are never raised, so code that starts playback in its Prepared
		/// handler after PrepareAsync never plays. Calls in the wrong state don't throw
		/// IllegalStateException as they do on Android.
		/// </summary>
		public virtual void PrepareAsync () { }
		public virtual void Start () { }
		public virtual void Pause () { }
		public virtual void Stop () { }
		public virtual void Reset () { }
		public virtual void Release () { }
		public virtual void SeekTo (int msec) { }
		public event EventHandler Completion;
		public event EventHandler Prepared;
	}

	[Register ("android/media/MediaMetadataRetriever", DoNotGenerateAcw = true)]
	public partial class MediaMetadataRetriever : Java.Lang.Object
	{
		public MediaMetadataRetriever () { }
		public virtual void SetDataSource (string path) { }
		public virtual void SetDataSource (string uri, IDictionary<string, string> headers) { }
		public virtual Android.Graphics.Bitmap GetFrameAtTime (long timeUs) => null;
		public virtual void Release () { }
	}

	public enum MetadataKey
	{
		Duration = 9,
	}
}

namespace Android.Hardware.Usb
{
	/// <summary>A device on the USB bus (HostEnvironment.AttachUsbDevice): one interface with a bulk in and a bulk out endpoint.</summary>
	[Register ("android/hardware/usb/UsbDevice", DoNotGenerateAcw = true)]
	public partial class UsbDevice : Java.Lang.Object, Android.OS.IParcelable
	{
		readonly UsbInterface usbInterface;

		internal UsbDevice () { }

		internal UsbDevice (string name, int id, int vendorId, int productId, Func<System.IO.Stream> open)
		{
			DeviceName = name;
			DeviceId = id;
			VendorId = vendorId;
			ProductId = productId;
			Open = open;
			usbInterface = new UsbInterface ();
		}

		/// <summary>The link to the device's own end (its transfers), opened by OpenDevice.</summary>
		internal Func<System.IO.Stream> Open { get; }
		internal bool Permitted { get; set; }

		public virtual string DeviceName { get; }
		public virtual int DeviceId { get; }
		public virtual int VendorId { get; }
		public virtual int ProductId { get; }
		public virtual int InterfaceCount => usbInterface == null ? 0 : 1;
		public virtual UsbInterface GetInterface (int index) => index == 0 ? usbInterface : null;
	}

	[Register ("android/hardware/usb/UsbInterface", DoNotGenerateAcw = true)]
	public partial class UsbInterface : Java.Lang.Object
	{
		readonly UsbEndpoint [] endpoints = { new UsbEndpoint (UsbAddressing.In), new UsbEndpoint (UsbAddressing.Out) };

		internal UsbInterface () { }

		public virtual int EndpointCount => endpoints.Length;
		public virtual UsbEndpoint GetEndpoint (int index) => index >= 0 && index < endpoints.Length ? endpoints [index] : null;
	}

	[Register ("android/hardware/usb/UsbEndpoint", DoNotGenerateAcw = true)]
	public partial class UsbEndpoint : Java.Lang.Object
	{
		internal UsbEndpoint () { }
		internal UsbEndpoint (UsbAddressing direction) { Direction = direction; }

		public virtual UsbAddressing Direction { get; } = UsbAddressing.Out;
		public virtual int MaxPacketSize => 64;
	}

	/// <summary>An opened device: bulk transfers out are written to its link, transfers in take what it sent (each read
	/// of the link one transfer, as the device's packets), waiting up to the timeout (-1 when nothing came).</summary>
	[Register ("android/hardware/usb/UsbDeviceConnection", DoNotGenerateAcw = true)]
	public partial class UsbDeviceConnection : Java.Lang.Object
	{
		readonly System.IO.Stream link;
		readonly System.Collections.Concurrent.BlockingCollection<byte []> received = new System.Collections.Concurrent.BlockingCollection<byte []> ();

		internal UsbDeviceConnection () { }

		internal UsbDeviceConnection (System.IO.Stream link)
		{
			this.link = link;
			new System.Threading.Thread (() => {
				var buffer = new byte [64];
				try {
					int count;
					while ((count = link.Read (buffer, 0, buffer.Length)) > 0)
						received.Add (buffer.Take (count).ToArray ());
				} catch (Exception) {
					// the link was closed
				}
			}) { IsBackground = true, Name = "usb in" }.Start ();
		}

		public virtual bool ClaimInterface (UsbInterface intf, bool force) => link != null && intf != null;
		public virtual bool ReleaseInterface (UsbInterface intf) => link != null;
		public virtual void Close () => link?.Dispose ();

		public virtual int BulkTransfer (UsbEndpoint endpoint, byte [] buffer, int length, int timeout)
		{
			try {
				if (link == null || endpoint == null)
					return -1;
				if (endpoint.Direction == UsbAddressing.Out) {
					link.Write (buffer, 0, length);
					return length;
				}
				if (!received.TryTake (out var packet, timeout <= 0 ? -1 : timeout))
					return -1;
				var count = Math.Min (length, packet.Length);
				Array.Copy (packet, buffer, count);
				return count;
			} catch (Exception) {
				return -1;
			}
		}
	}

	/// <summary>The USB bus: the devices the host attached; access to one is asked of the user (the system's dialog,
	/// HostEnvironment.UsbPermissionHandler), whose answer goes to the app as the broadcast it gave.</summary>
	[Register ("android/hardware/usb/UsbManager", DoNotGenerateAcw = true)]
	public partial class UsbManager : Java.Lang.Object
	{
		public const string ActionUsbDeviceAttached = "android.hardware.usb.action.USB_DEVICE_ATTACHED";
		public const string ActionUsbDeviceDetached = "android.hardware.usb.action.USB_DEVICE_DETACHED";
		public const string ExtraDevice = "device";
		public const string ExtraPermissionGranted = "permission";

		internal static readonly List<UsbDevice> attached = new List<UsbDevice> ();

		internal UsbManager () { }

		public virtual IDictionary<string, UsbDevice> DeviceList {
			get { lock (attached) return attached.ToDictionary (d => d.DeviceName); }
		}

		public virtual bool HasPermission (UsbDevice device) => device?.Permitted == true;

		public virtual void RequestPermission (UsbDevice device, Android.App.PendingIntent pi)
		{
			if (device == null)
				return;
			// the system's dialog: the call returns at once, the answer comes later
			System.Threading.Tasks.Task.Run (() => {
				device.Permitted = device.Permitted || Android.Runtime.HostEnvironment.UsbPermissionHandler?.Invoke (device) == true;
				if (pi?.Intent != null)
					Android.Content.ContextWrapper.Broadcast (Android.App.Application.Context, pi.Intent.PutExtra (ExtraDevice, device).PutExtra (ExtraPermissionGranted, device.Permitted));
			});
		}

		public virtual UsbDeviceConnection OpenDevice (UsbDevice device) =>
			device?.Permitted == true && device.Open != null ? new UsbDeviceConnection (device.Open ()) : null;
	}
}

namespace Android.Runtime
{
	public static partial class HostEnvironment
	{
		/// <summary>The Wi-Fi networks in the device's reach (the host's --wifi file), or null: none.</summary>
		public static string WifiNetworksFile { get; set; }

		/// <summary>Asked when the app requests access to a USB device (the system's dialog): true grants it; none, refused.</summary>
		public static Func<Android.Hardware.Usb.UsbDevice, bool> UsbPermissionHandler { get; set; }

		static int usbDevices;

		/// <summary>A device plugged into the USB bus (each a new number); open makes the link its transfers go over. A running
		/// app is told (USB_DEVICE_ATTACHED, the device its extra).</summary>
		public static Android.Hardware.Usb.UsbDevice AttachUsbDevice (int vendorId, int productId, Func<System.IO.Stream> open)
		{
			Android.Hardware.Usb.UsbDevice device;
			lock (Android.Hardware.Usb.UsbManager.attached) {
				var id = 1001 + usbDevices++;
				device = new Android.Hardware.Usb.UsbDevice ($"/dev/bus/usb/001/{id - 1000:000}", id, vendorId, productId, open);
				Android.Hardware.Usb.UsbManager.attached.Add (device);
			}
			UsbBroadcast (Android.Hardware.Usb.UsbManager.ActionUsbDeviceAttached, device);
			return device;
		}

		/// <summary>A device gone from the USB bus (unplugged, or reset): a running app is told (USB_DEVICE_DETACHED); false: it was not there.</summary>
		public static bool DetachUsbDevice (Android.Hardware.Usb.UsbDevice device)
		{
			lock (Android.Hardware.Usb.UsbManager.attached)
				if (!Android.Hardware.Usb.UsbManager.attached.Remove (device))
					return false;
			UsbBroadcast (Android.Hardware.Usb.UsbManager.ActionUsbDeviceDetached, device);
			return true;
		}

		static void UsbBroadcast (string action, Android.Hardware.Usb.UsbDevice device)
		{
			if (Android.App.Application.Context != null)
				Android.Content.ContextWrapper.Broadcast (Android.App.Application.Context, new Android.Content.Intent (action).PutExtra (Android.Hardware.Usb.UsbManager.ExtraDevice, device));
		}
	}
}

namespace Android.OS
{
	[Flags]
	public enum WakeLockFlags
	{
		ScreenBright = 10,
	}

	[Register ("android/os/PowerManager", DoNotGenerateAcw = true)]
	public sealed partial class PowerManager : Java.Lang.Object
	{
		internal PowerManager () { }
		public WakeLock NewWakeLock (WakeLockFlags levelAndFlags, string tag) => new WakeLock ();

		[Register ("android/os/PowerManager$WakeLock", DoNotGenerateAcw = true)]
		public sealed partial class WakeLock : Java.Lang.Object
		{
			internal WakeLock () { }
			public bool IsHeld { get; private set; }
			/// <summary>
			/// Not reference counted, and SetReferenceCounted is ignored: two Acquire calls and one
			/// Release leave IsHeld false, where Android's default counting keeps the lock held.
			/// </summary>
			public void Acquire () => IsHeld = true;
			/// <summary>
			/// The timeout is ignored and the lock stays held until Release, where Android releases
			/// it when the timeout runs out.
			/// </summary>
			public void Acquire (long timeout) => IsHeld = true;
			public void Release () => IsHeld = false;
			public void SetReferenceCounted (bool value) { }
		}
	}

	[Register ("android/os/Process", DoNotGenerateAcw = true)]
	public partial class Process : Java.Lang.Object
	{
		Process () { }
		public static int MyPid () => System.Diagnostics.Process.GetCurrentProcess ().Id;

		/// <summary>Killing the app's own process ends the host.</summary>
		public static void KillProcess (int pid)
		{
			if (pid == MyPid ())
				System.Environment.Exit (0);
		}

	}

	public enum ThreadPriority
	{
		Default = 0,
	}

	[Register ("android/os/RemoteException", DoNotGenerateAcw = true)]
	public partial class RemoteException : Java.Lang.Exception
	{
		public RemoteException () { }
		public RemoteException (string message) : base (message) { }
	}

	[Register ("android/os/OperationCanceledException", DoNotGenerateAcw = true)]
	public partial class OperationCanceledException : Java.Lang.RuntimeException
	{
		public OperationCanceledException () { }
		public OperationCanceledException (string message) : base (message) { }
	}
}

namespace Android.Content
{
	public partial class ContextWrapper
	{
		internal static readonly Dictionary<string, Func<Java.Lang.Object>> services = new Dictionary<string, Func<Java.Lang.Object>> {
			[AudioService] = () => audioManager,
			[WifiService] = () => wifiManager,
			[UsbService] = () => usbManager,
			[PowerService] = () => powerManager,
			[ConnectivityService] = () => connectivityManager,
			[InputMethodService] = () => inputMethodManager,
		};

		static readonly Android.Media.AudioManager audioManager = new Android.Media.AudioManager ();
		static readonly Android.Net.Wifi.WifiManager wifiManager = new Android.Net.Wifi.WifiManager ();
		static readonly Android.Hardware.Usb.UsbManager usbManager = new Android.Hardware.Usb.UsbManager ();
		static readonly Android.OS.PowerManager powerManager = new Android.OS.PowerManager ();
		static readonly Android.Net.ConnectivityManager connectivityManager = new Android.Net.ConnectivityManager ();
		static readonly Android.Views.InputMethods.InputMethodManager inputMethodManager = new Android.Views.InputMethods.InputMethodManager (IntPtr.Zero, JniHandleOwnership.DoNotTransfer);

		internal static Java.Lang.Object SystemService (string name) => name != null && services.TryGetValue (name, out var make) ? make () : null;
	}
}
