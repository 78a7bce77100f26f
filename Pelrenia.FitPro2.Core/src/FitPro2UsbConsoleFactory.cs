/*
 * Creates a USB FitPro2 console from one basic-info object that is shared by the communication
 * adapter and the console. The values the adapter receives therefore land in the same state the
 * console reads. Each call builds a new set of all three objects.
 */
using Pelrenia.Core;
using Pelrenia.Core.Communication.Logging;
using Pelrenia.Core.Connection;
using Pelrenia.Core.Console;
using Pelrenia.Core.Services.Fatality;
using Pelrenia.FitPro2.Core.Communication;

namespace Pelrenia.FitPro2.Core
{
	public static class FitPro2UsbConsoleFactory
	{
		public static IFitnessConsole Create(RetryingConnection connection, IFatalityService fatalityService, FenreVioProBytesLogger fitProBytesLogger, IFitnessConsoleManager fitnessConsoleManager)
		{
			var consoleInfo = new FitPro2ConsoleBasicInfo();
			var communicationAdapter = new FitProUsbConsoleCommunicationAdapter(consoleInfo, connection, fatalityService, fitProBytesLogger);
			return new FitPro2Console(communicationAdapter, consoleInfo, fitnessConsoleManager);
		}
	}
}
