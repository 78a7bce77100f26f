// Stands in for Android.Hardware.Usb (Mono.Android): the endpoint and bulk-transfer members 019's USB
// console link calls. No device is ever attached here, so these are reached only with a real device.
namespace Android.Hardware.Usb
{
	public enum UsbAddressing
	{
		Out = 0,
		In = 128,
	}

	public partial class UsbInterface
	{
		public virtual int EndpointCount => 0;
		public virtual UsbEndpoint GetEndpoint (int index) => null;
	}

	public partial class UsbEndpoint
	{
		public virtual UsbAddressing Direction => UsbAddressing.Out;
		public virtual int MaxPacketSize => 64;
	}

	public partial class UsbDeviceConnection
	{
		/// <summary>Returns the count of bytes moved, or -1 on failure (nothing is attached here).</summary>
		public virtual int BulkTransfer (UsbEndpoint endpoint, byte[] buffer, int length, int timeout) => -1;
	}
}
