/*
 * Exception types for USB failures: a failed device read, a lost connection, and a failure to
 * clear the communication buffer during initialization, each with a fixed message.
 */
using System;

namespace Shire.Core.FitPro.Communication
{
	public class UsbFailedReadException : Exception
	{
		public UsbFailedReadException()
			: base("Failed to read Usb device") { }
	}

	public class UsbConnectionException : Exception
	{
		public UsbConnectionException()
			: base("Usb connection lost") { }
	}

	public class FitProUsbInitializationException : Exception
	{
		public FitProUsbInitializationException()
			: base("Failed to clear BB communication buffer") { }
	}
}
