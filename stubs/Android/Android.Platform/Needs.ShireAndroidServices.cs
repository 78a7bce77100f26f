// Stands in for Mono.Android: the members 019's Android services call (Wi-Fi protocols, ...).
// No radio here: these are values and plain no-ops.
namespace Android.Net.Wifi
{
	public enum ProtocolType
	{
		Wpa = 0,
		Rsn = 1,
	}
}

namespace Android.Net.Wifi
{
	public partial class WifiConfiguration
	{
		public int Priority { get; set; }
	}
}

namespace Android.Bluetooth
{
	public enum ServiceClass
	{
		Audio = 2097152,
	}

	public sealed partial class BluetoothClass
	{
		public bool HasService (ServiceClass service) => HasService ((int) service);
	}
}
