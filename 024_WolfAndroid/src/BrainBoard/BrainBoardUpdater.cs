/*
 * Runs a firmware update of the brain board console as one process-wide operation, and exposes its
 * status through static properties. StartUpdate hands off to BeginUpdate. BeginUpdate checks
 * readiness, parses the firmware file and resolves the current console, then takes a BootLoader
 * through reset and bootloader entry. It sets CurrentState before each step, and the matching
 * failure state when a step fails. The upload runs in UploadFirmware without being awaited, and
 * Progress follows the bootloader's progress stream. After a successful upload the process either
 * exits or waits for the USB device to reappear and reconnects.
 */
using System;
using System.Globalization;
using System.Linq;
using MvvmCross.Platform;
using Shire.Android.Usb.Connection;
using Shire.Android.Usb.FitPro;
using Shire.Android.Usb.Firmware;
using Shire.Core.FitPro;
using Shire.Core.Services;
using Shire.Core.Services.Fatality;
using Wolf.Android.Ipc;
using Wolf.Core.Services;

using System.Threading.Tasks;
using fenreVio.Logger.Files;

namespace Wolf.Android.BrainBoard
{

	/// <summary>
	/// States follow the order of the update steps, and each step has its own failure state.
	/// </summary>
	public enum UpdateState
	{
		Idle,
		UnableToConnectToBrainBoard,
		VerifyingFirmwareFile,
		FailedToVerifyFile,
		ResettingConsole,
		FailedToResetConsole,
		EnteringBootloaderMode,
		FailedToEnterBootloader,
		UploadingFirmware,
		FailedToUploadFirmware,
		ExceptionDuringUpdate,
		UpdateComplete
	}

	public static class BrainBoardUpdater
	{
	    private const string logPrefix = "(BBUpdate)";
	    /// <summary>
	    /// Guards against concurrent updates; every exit path clears it, including the exception
	    /// handlers.
	    /// </summary>
	    public static bool UpdateInProgress { get; private set; }
		public static UpdateState CurrentState { get; private set; }
		public static float Progress { get; private set; }


		/// <summary>
		/// Any exception thrown by BeginUpdate is turned into the ExceptionDuringUpdate state and a
		/// false result.
		/// </summary>
		public static async Task<bool> StartUpdate(string filePath)
		{
			Log("Starting update");

			try
			{
			    return await BeginUpdate(filePath);
			}
		    catch (Exception)
		    {
		        CurrentState = UpdateState.ExceptionDuringUpdate;
		        UpdateInProgress = false;
                return false;
		    }

		}

	    private static async Task<bool> BeginUpdate(string filePath)
	    {
	        // Captured before the update starts; UploadFirmware later uses it to choose between
	        // exiting the process and reconnecting.
	        var appAlreadyRunning = Setup.AppIsAlive;
	        Log($"appAlreadyRunning = {appAlreadyRunning}");
	        if (!IpcMethodsHelper.IsMvxSetup)
	        {
	            Log("Mvx is not ready, cancelling brainboard update");
	            return false;
	        }
	        Log("Mvx is set up");
	        if (UpdateInProgress)
	        {
	            Log("Update already in progress, exiting");
	            // Returns true, so to the caller a running update looks the same as one that has
	            // just been started.
	            return true;
	        }

	        Log("Clearing state in preparation of update");
	        UpdateInProgress = true;
	        CurrentState = UpdateState.Idle;
	        Progress = 0;

	        // Idle is overwritten at once, so callers polling status mostly see
	        // VerifyingFirmwareFile at this point.
	        Log($"Parsing upadte file: {filePath}");
	        CurrentState = UpdateState.VerifyingFirmwareFile;
	        var fwFile = new FirmwareFile(filePath);
	        var success = await fwFile.Parse();
	        if (!success)
	        {
	            Log("Parsing file failed, exiting");
	            CurrentState = UpdateState.FailedToVerifyFile;
	            UpdateInProgress = false;
                return false;
	        }
	        Log("Parse completed successfully");

	        // Fails if the console service is not registered or has no connected console.
	        if (!Mvx.TryResolve(out ICurrentConsoleService consoleService) || consoleService.Console == null)
	        {
	            Log("Failed to get console object");
	            CurrentState = UpdateState.UnableToConnectToBrainBoard;
	            UpdateInProgress = false;
                return false;
	        }

	        Log("Creating bootloader object");
	        var bootloader = new BootLoader(consoleService.Console);

	        CurrentState = UpdateState.ResettingConsole;
	        Log("Resetting console");
	        var resetSuccess = await bootloader.ResetBrainBoard();
	        if (!resetSuccess)
	        {
                Log("Failed to reset");
	            CurrentState = UpdateState.FailedToResetConsole;
	            UpdateInProgress = false;
                return false;
	        }
            Log("Console has been reset");

	        CurrentState = UpdateState.EnteringBootloaderMode;
            Log("Requesting brainboard to enter bootloader mode");
	        var enteredBootloader = await bootloader.EnterBootloader();
	        if (!enteredBootloader)
	        {
	            Log("Failed to enter bootloader mode");
	            CurrentState = UpdateState.FailedToEnterBootloader;
	            UpdateInProgress = false;
                return false;
	        }

	        CurrentState = UpdateState.UploadingFirmware;
            Log("Beginning firmware upload");

	        // Not awaited, so true means the upload has begun, not that it succeeded; the outcome
	        // shows only in CurrentState and Progress.
	        UploadFirmware(bootloader, fwFile, !appAlreadyRunning);

	        return true;
	    }

	    private static async Task UploadFirmware(BootLoader bootloader, FirmwareFile fwFile, bool shouldKillProcess)
	    {
	        try
	        {
	            // Each value emitted by the bootloader replaces Progress, which GetStatusAsJson
	            // then reports.
	            bootloader.UpdateProgress.Subscribe(x => Progress = x);
	            var uploadSuccess = await bootloader.SendFirmware(fwFile);
	            if (!uploadSuccess)
	            {
	                CurrentState = UpdateState.FailedToUploadFirmware;
	                UpdateInProgress = false;
	                return;
	            }
	            bootloader.ExitBootloader();

	            CurrentState = UpdateState.UpdateComplete;
	            UpdateInProgress = false;

                // When the app was not running before the update, the process exits; otherwise the
                // console is reconnected in-process.
                if (shouldKillProcess)
                    KillDisThang();
                else
                    ReconnectAfterUpdate();
	        }
	        catch (Exception)
	        {
	            CurrentState = UpdateState.ExceptionDuringUpdate;
	            UpdateInProgress = false;
	        }
	    }

	    private static async Task ReconnectAfterUpdate()
	    {
	        try
	        {
	            var console = Mvx.Resolve<ICurrentConsoleService>();
	            var eventHandler = Mvx.Resolve<FenreVioProEventHandler>();
	            var fatalityService = Mvx.Resolve<IFatalityService>();
	            var logService = Mvx.Resolve<ILogFileService>();

                var appContext = global::Android.App.Application.Context;
	            var usbManager = (global::Android.Hardware.Usb.UsbManager)appContext.GetSystemService(global::Android.Content.Context.UsbService);
	            // Polls once a second, with no timeout, until a USB device with exactly this
	            // vendor and product ID is attached again.
	            while (usbManager.DeviceList.Select(x => x.Value).Any(x => x.VendorId == 0x213C && x.ProductId == 0x2)
	                   == false)
	            {
	                await Task.Delay(TimeSpan.FromSeconds(1));
	            }

	            // Reconnects through a factory that builds the FitPro console from the resolved
	            // event handler, fatality and log services.
	            console.ConnectAndRememberUsbMachine(new CustomUsbDevice(),
	                (device) => FitProUsbConsoleFactory.Create(device, eventHandler, fatalityService, logService));
	        }
	        catch (Exception ex)
	        {
	            Log($"Reconnecting after update failed: {ex}");
	        }
	    }

	    /// <summary>
	    /// Waits five seconds, then ends the process with exit code 0.
	    /// </summary>
	    private static async Task KillDisThang()
	    {
	        await Task.Delay(TimeSpan.FromSeconds(5));
	        Environment.Exit(0);
	    }

        public static string GetStatusAsJson()
	    {
	        // Example: during upload this yields
	        // {"UpdateInProgress":"True","CurrentState":"UploadingFirmware","Progress":0.5}; the
	        // bool is a quoted string, and the invariant culture keeps '.' as the decimal
	        // separator.
	        return $"{{\"UpdateInProgress\":\"{UpdateInProgress}\",\"CurrentState\":\"{CurrentState}\",\"Progress\":{Progress.ToString(CultureInfo.InvariantCulture)}}}";
	    }

		private static void Log(string msg)
		{
		    Console.WriteLine("{0} {1}", logPrefix, msg);
		}
	}
}
