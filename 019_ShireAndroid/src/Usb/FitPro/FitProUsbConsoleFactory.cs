/*
 * Builds a console for a USB device by wrapping it in a USB connection, putting a communication
 * adapter over that connection, and combining both in a FitProConsole with the event handler and
 * services.
 */
using fenreVio.Logger.Files;
using Shire.Android.Usb.Connection;
using Shire.Core.FitPro;
using Shire.Core.FitPro.Communication;
using Shire.Core.FitPro.Connection;
using Shire.Core.FitPro.Console;
using Shire.Core.Services.Fatality;
using Shire.Core.Usb.Connection;

namespace Shire.Android.Usb.FitPro
{
	public static class FitProUsbConsoleFactory
	{
		public static FenreVioProConsole Create(IUsbDevice device, FenreVioProEventHandler fitProEventHandler, IFatalityService fatalityService, ILogFileService logFileService)
		{
			// A device that does not implement IAndroidUsbDevice becomes null here and is passed
			// on as null.
			var androiddevice = device as IAndroidUsbDevice;

			var connection        = new FitProUsbConsoleConnection(androiddevice);
			var communicationAdapter =
				new FitProUsbConsoleAdapter(connection, fatalityService as Pelrenia.Core.Services.Fatality.IFatalityService);
			var console =
				new FitProConsole(connection, communicationAdapter, fitProEventHandler, fatalityService, logFileService, true);
			return console;
		}
	}
}
