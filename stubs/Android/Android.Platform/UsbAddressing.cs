// Stands in for Android.Hardware.Usb (Mono.Android): the endpoint direction 019's USB console link reads
// (the bus itself, its devices and transfers, are in Devices.cs).
namespace Android.Hardware.Usb
{
	public enum UsbAddressing
	{
		Out = 0,
		In = 128,
	}
}
