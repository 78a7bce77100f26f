/*
 * Runs a Bluetooth LE firmware update in DFU mode. It finds the device by pair key, reboots it
 * into DFU mode if needed, and reconnects. It then sends the file size, the init metadata and the
 * image in 20-byte packets, then validates, activates and resets. Update state and percent
 * progress are pushed through two subjects. DfuResponseHandler turns control-point notifications
 * into one bool stream per step. Each step subscribes to its stream before writing and awaits a
 * TaskCompletionSource that resolves on the first response or on timeout. The steps share the
 * device, the three characteristic handles, responseHandler and the subscription fields, so
 * CommonEnableDfuTasks must finish on a DFU device before CommonUpdateTasks runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using fenreVio.Collections;
using fenreVio.Logger;
using MoreLinq;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.KnownTypes;
using Shire.Core.Services.Update.Firmware;
using Shire.Core.Services.Update.Updater;
using Shire.Core.Util.Extensions;
using Pelrenia.Core.Ble.KnownTypes;
using Pelrenia.Core.Util;

namespace Shire.Core.Services.Update.Ble
{
  public class BleFirmwareUpdater : IBleFirmwareUpdater, IDisposable
  {
    readonly DfuScanner scanner;
    readonly IFirmware firmware;

    /// <summary>
    /// Watchdog timer restarted whenever the transfer percent changes; if 30 seconds pass without a
    /// change it sets failedFromTimeout, which the transfer loop checks before each packet.
    /// </summary>
    IDisposable progressTimeoutSub;
    bool failedFromTimeout;
    /// <summary>
    /// Taken from the connected device in EnableDfu or from the caller in the recovery Update;
    /// ScanAndConnect searches by it after each reboot or reset.
    /// </summary>
    string pairKey;
    /// <summary>
    /// True when the device lists no FitPro service; DisposeCharacteristics resets it to false
    /// before each lookup.
    /// </summary>
    bool isDfuDevice;
    List<IService> services;


    IDisposable controlSub;
    IDisposable disconnectSub;
    IDevice device;
    /// <summary>
    /// Set in ActivateAndReset so the final reset disconnect is not reported as
    /// DisconnectedBeforeComplete.
    /// </summary>
    bool updateComplete;

    /// <summary>
    /// Recreated on every DFU connection by CommonEnableDfuTasks; SendFileSize and the later steps
    /// dereference it, so they need that method to have run first.
    /// </summary>
    DfuResponseHandler responseHandler;

    public IObservable<UpdateState> WhenUpdateStateChange => _updateState;

    public IObservable<int> WhenUpdateProgressChange => _updateProgress;

    readonly Subject<UpdateState> _updateState = new Subject<UpdateState>();
    readonly Subject<int> _updateProgress = new Subject<int>();

    ICharacteristic DfuPacketCharacteristic;
    ICharacteristic DfuControlCharacteristic;
    ICharacteristic DfuVersionCharacteristic;


    public BleFirmwareUpdater(DfuScanner scanner, IFirmware firmware)
    {
      this.scanner = scanner;
      this.firmware = firmware;
    }

    /// <summary>
    /// Normal path for a device that is already connected: the control characteristic is read from
    /// it, then EnableDfu reboots it and reconnects. Any exception while enabling is logged and
    /// replaced by a BleFirmwareException that carries no inner exception.
    /// </summary>
    public async Task Update(IDevice dev)
    {
      Log.Trace(Logging.Category.Updating, "DFU - Update called");
      device = dev;
      // The bool result is not checked; the call is made to fill the control characteristic and
      // isDfuDevice that EnableDfu relies on.
      await GetDfuCharacteristics();

      try
      {
        await EnableDfu();
      }
      catch (Exception ex)
      {
        Log.Error(Logging.Category.Updating, "DFU - Exception while enabling DFU", ex);
        throw new BleFirmwareException("Unable to enable DFU");
      }

      await CommonUpdateTasks();
    }

    /// <summary>
    /// Recovery path where only the pair key is known: it scans for the device directly instead of
    /// rebooting a connected one.
    /// </summary>
    public async Task Update(string desiredPairKey)
    {
      Log.Trace(Logging.Category.Updating, "DFU - Recovery update called");
      pairKey = desiredPairKey;
      await CommonEnableDfuTasks();
      await CommonUpdateTasks();
    }

    /// <summary>
    /// Runs the protocol steps in a fixed order. A step that reports failure throws
    /// BleFirmwareException, and each catch logs the exception and rethrows it, so the first
    /// failure ends the update.
    /// </summary>
    async Task CommonUpdateTasks()
    {
      try
      {
        // Only two attempts here. If both fail, ResetDfuDevice resets the device and reconnects it
        // before the exception is thrown.
        if (!await CallWithRetry(SendFileSize, 2))
        {
          Log.Trace(Logging.Category.Updating, "DFU - Failed to send file size, resetting device now since it could possibly help");
          await ResetDfuDevice();
          throw new BleFirmwareException("Failed to send file size");
        }
      }
      catch (Exception ex)
      {
        Log.Error(Logging.Category.Updating, "DFU - Exception while sending file size", ex);
        throw;
      }

      try
      {
        if (!await CallWithRetry(SendInitialization))
        {
          Log.Trace(Logging.Category.Updating, "DFU - Failed to initialize");
          throw new BleFirmwareException("Failed to initialize");
        }
      }
      catch (Exception ex)
      {
        Log.Error(Logging.Category.Updating, "DFU - Exception while sending initialization data", ex);
        throw;
      }

      try
      {
        // The image transfer is not retried, because the device has already consumed the
        // receive-image command and the packets.
        if (!await TransferImage())
        {
          Log.Trace(Logging.Category.Updating, "DFU - Failed to transfer image");
          throw new BleFirmwareException("Failed to transfer image");
        }
      }
      catch (Exception ex)
      {
        Log.Error(Logging.Category.Updating, "DFU - Exception while transferring image", ex);
        throw;
      }

      try
      {
        if (!await CallWithRetry(ValidateFirmware))
        {
          Log.Trace(Logging.Category.Updating, "DFU - Failed to validate firmware");
          throw new BleFirmwareException("Failed to validate firmware");
        }
      }
      catch (Exception ex)
      {
        Log.Error(Logging.Category.Updating, "DFU - Exception while validating firmware", ex);
        throw;
      }

      await ActivateAndReset();

      if (device != null)
      {
        await device.Disconnect();
      }
    }


    /// <summary>
    /// Calls func until it returns true or attempts exceeds maxAttempts, waiting one second between
    /// calls. An exception from func leaves at once without a retry. Example with maxAttempts 2 and
    /// two false results: attempts goes 1 to 2 (delay), then 2 to 3 (break), so 3 is logged.
    /// </summary>
    async Task<bool> CallWithRetry(Func<Task<bool>> func, int maxAttempts = 5, [CallerMemberName] string caller = null)
    {
      var attempts = 1;
      bool succeeded;
      while (!(succeeded = await func.Invoke()))
      {
        if (++attempts > maxAttempts)
        {
          break;
        }

        await Delay();
      }

      Log.Trace(Logging.Category.Updating, $"DFU - {(succeeded ? "Succeeded" : "Failed")} to {caller ?? string.Empty} with {attempts} attempts!");
      return succeeded;
    }

    /// <summary>
    /// Writes the reboot packet to the current device's control point, waits a second for it to
    /// restart, then scans for it again by pair key.
    /// </summary>
    async Task EnableDfu()
    {
      Log.Trace(Logging.Category.Updating, "DFU - Enabling DFU");
      pairKey = device.PairKey;

      Log.Trace(Logging.Category.Updating, $"DFU - Connnected to device with pair key: {pairKey}");

      Log.Trace(Logging.Category.Updating, "DFU - Enabling notifications from DFU control characteristic");
      await DfuControlCharacteristic.StartUpdates();

      Log.Trace(Logging.Category.Updating, "DFU - Setting update state to RebootingDevice");
      _updateState.OnNext(UpdateState.RebootingDevice);

      Log.Trace(Logging.Category.Updating, "DFU - Sending reboot into DFU packet");
      await DfuControlCharacteristic.WriteAsync(BleKnownParams.EnableDfuPacket, true);

      await Delay();

      await CommonEnableDfuTasks();

      Log.Trace(Logging.Category.Updating, "DFU - Done enabling DFU mode");
    }

    async Task CommonEnableDfuTasks()
    {
      var dev = await ScanAndConnect();

      Log.Trace(Logging.Category.Updating, "DFU - Checking if device is Fitpro");
      Log.Trace(Logging.Category.Updating, $"DFU - Device is: {(isDfuDevice ? "DFU" : "FITPRO")}");
      // A device that is not yet in DFU mode goes back through EnableDfu. That sends the
      // reboot packet and calls this method again, so the two methods recurse until a DFU device
      // is found.
      if (!isDfuDevice)
      {
        Log.Trace(Logging.Category.Updating, "DFU - Passing device to EnableDfu method");
        disconnectSub?.Dispose();
        await EnableDfu();
        return;
      }

      Log.Trace(Logging.Category.Updating, "DFU - Setting update state to EnablingDfu");
      _updateState.OnNext(UpdateState.EnablingDfu);

      // A fresh handler per connection; the previous controlSub was already disposed by
      // ReleaseResources inside ScanAndConnect.
      responseHandler = new DfuResponseHandler();

      controlSub = DfuControlCharacteristic.WhenDataChanged.Subscribe(x => responseHandler.ProcessResponse(x));

      Log.Trace(Logging.Category.Updating, "DFU - Starting control characteristic stream");
      await DfuControlCharacteristic.StartUpdates();

      await Delay();

      Log.Trace(Logging.Category.Updating, $"DFU - Sending enable DFU packet: {BitConverter.ToString(BleKnownParams.EnableDfuPacket)}");
      // The same EnableDfuPacket constant used for the reboot is written again, now to the device
      // in DFU mode.
      await DfuControlCharacteristic.WriteAsync(BleKnownParams.EnableDfuPacket, true);

      await Delay();

      Log.Trace(Logging.Category.Updating, "DFU - So far things look good. Setting IDevice member variable to current DFU device");
      device = dev;
    }

    /// <summary>
    /// Drops the previous connection, scans by pairKey, connects, installs the disconnect watcher
    /// and reads the DFU characteristics with up to five attempts.
    /// </summary>
    async Task<IDevice> ScanAndConnect()
    {
      Log.Trace(Logging.Category.Updating, "DFU - Setting update state to ScanningForDevice");
      _updateState.OnNext(UpdateState.ScanningForDevice);

      // This disconnects the old device and nulls device and the handles before the scan starts.
      await ReleaseResources();

      Log.Trace(Logging.Category.Updating, $"DFU - Searching for DFU device with pair key: {pairKey}");
      var dev = await scanner.ScanForDfuDeviceWithPairKey(pairKey);
      Log.Trace(Logging.Category.Updating, $"DFU - Done searching, device is: {(dev != null ? "NOT" : string.Empty)} NULL");

      if (dev == null)
      {
        throw new BleFirmwareException("Could not find DFU device");
      }

      await ConnectToDfuDevice(dev);

      // Only the first Disconnected or LostConnection event is reported. Intentional disconnects
      // dispose this subscription first, before the reboot in CommonEnableDfuTasks, in
      // ResetDfuDevice and in ActivateAndReset.
      disconnectSub = dev.WhenStateChanged.Where(x => x == DeviceState.Disconnected || x == DeviceState.LostConnection).Take(1).Subscribe(x =>
      {
        if (!updateComplete)
        {
          _updateState.OnNext(UpdateState.DisconnectedBeforeComplete);
        }
      });

      Log.Trace(Logging.Category.Updating, "DFU - Getting DFU characteristics from device");

      try
      {
        // Must be set before GetDfuCharacteristics, which reads services from device.
        device = dev;

        if (await CallWithRetry(GetDfuCharacteristics))
        {
          return dev;
        }
      }
      catch (Exception ex)
      {
        Log.Error(Logging.Category.Updating, "DFU - Failed to get characteristics", ex);
      }

      // Returning null leaves device unset. The caller will then fail when it uses dev or the
      // characteristics.
      // The watcher is dropped first, so this disconnect is not reported as DisconnectedBeforeComplete.
      disconnectSub?.Dispose();
      await dev.Disconnect();
      device = null;
      return null;
    }

    /// <summary>
    /// Retries Connect with no delay. connectAttempts counts failures and the throw happens once it
    /// exceeds 5, so Connect is called at most six times.
    /// </summary>
    async Task ConnectToDfuDevice(IDevice dev)
    {
      Log.Trace(Logging.Category.Updating, "DFU - Setting update state to ConnectingToDevice");
      _updateState.OnNext(UpdateState.ConnectingToDevice);

      Log.Trace(Logging.Category.Updating, "DFU - Connecting to DFU device");
      var connectAttempts = 0;

      while (!await dev.Connect())
      {
        connectAttempts++;

        if (connectAttempts > 5)
        {
          throw new BleFirmwareException("Connect attempts exceeded");
        }

        Log.Trace(Logging.Category.Updating, "DFU - Failed to connect to device, trying again.");
      }
    }

    /// <summary>
    /// Disposes the old handles, then finds the Dfu service and its three characteristics. If any
    /// is missing, First throws, the exception is logged and false is returned. isDfuDevice is
    /// computed before that lookup, so it keeps its value even when the lookup then fails.
    /// </summary>
    async Task<bool> GetDfuCharacteristics()
    {
      try
      {
        DisposeCharacteristics();

        services = await device.GetServices();

        // determine if this is a dfu droid...or not
        isDfuDevice = services.All(x => x?.Id != KnownServices.FitPro.Id);

        var charateristics = await services.First(x => x?.Id == KnownServices.Dfu.Id).GetCharacteristics();

        DfuControlCharacteristic = charateristics.First(x => x?.Id == KnownCharacteristics.DfuControlPoint.Id);
        DfuPacketCharacteristic = charateristics.First(x => x?.Id == KnownCharacteristics.DfuPacket.Id);
        DfuVersionCharacteristic = charateristics.First(x => x?.Id == KnownCharacteristics.DfuVersion.Id);
        return true;
      }
      catch (Exception ex)
      {
        Log.Error(Logging.Category.Updating, "Failed to GetDfuCharacteristics due to", ex);
      }

      return false;
    }

    /// <summary>
    /// Subscribes to DfuEnabled before writing, because a Subject does not replay a response that
    /// arrives before subscription. The size is the firmware byte length cast to uint and is
    /// written without response. The result is false if no reply comes within the default 10
    /// seconds.
    /// </summary>
    async Task<bool> SendFileSize()
    {
      var response = responseHandler.SubscribeTo(responseHandler.DfuEnabled);
      var packet = BleKnownParams.FileSizePacket((uint)firmware.Firmware.Length);
      await DfuPacketCharacteristic.WriteAsync(packet, false);

      await ReadVersion();

      return await response.Tcs.Task;
    }

    /// <summary>
    /// Writes begin-init to the control point, the metadata to the packet characteristic and
    /// end-init to the control point, then awaits the Initialized response.
    /// </summary>
    async Task<bool> SendInitialization()
    {
      Log.Trace(Logging.Category.Updating, "DFU - Setting update state to InitializingTransfer");
      _updateState.OnNext(UpdateState.InitializingTransfer);

      var response = responseHandler.SubscribeTo(responseHandler.Initialized);

      Log.Trace(Logging.Category.Updating, "DFU - Sending begin init packet");
      await DfuControlCharacteristic.WriteAsync(BleKnownParams.BeginInitPacket, true);

      Log.Trace(Logging.Category.Updating, "DFU - Sending meta data packet");
      await DfuPacketCharacteristic.WriteAsync(firmware.Metadata, false);

      Log.Trace(Logging.Category.Updating, "DFU - Sending end init packet");
      await DfuControlCharacteristic.WriteAsync(BleKnownParams.EndInitPacket, true);

      await ReadVersion();

      return await response.Tcs.Task;
    }

    async Task<bool> TransferImage()
    {
      failedFromTimeout = false;

      Log.Trace(Logging.Category.Updating, "DFU - Setting update state to Transfering");
      _updateState.OnNext(UpdateState.Transfering);

      DfuResponseHandler.DfuResponseSubscription response = null;
      
      Log.Trace(Logging.Category.Updating, "DFU - Sending receive image packet");
      await DfuControlCharacteristic.WriteAsync(BleKnownParams.ReceiveImagePacket, true);

      var percent = 0;
      _updateProgress.OnNext(0);

      Log.Trace(Logging.Category.Updating, "DFU - Sending firmware image");
      var applicationData = new List<byte[]>();

      // Splits the image into 20-byte chunks, the last one possibly shorter: 1000 bytes give 50
      // packets, 1001 bytes give 51 with a final 1-byte packet.
      firmware.Firmware.Batch(20).DoForEach(x => applicationData.Add(x.ToArray()));

      for (var i = 0; i < applicationData.Count; i++)
      {
        // hack...but we need to break out of this loop if the firmware times out
        if (device.State != DeviceState.Connected || failedFromTimeout)
        {
          return false;
        }

        var packet = applicationData[i];
        await DfuPacketCharacteristic.WriteAsync(packet, false);

        // Truncated percent of packets sent. With 200 packets, i = 197 gives 198/200 = 99, and i =
        // 199 gives 100.
        var currentPercent = (int)(((i + 1) / (double)applicationData.Count) * 100);

        if (currentPercent != percent)
        {
          percent = currentPercent;

          Log.Trace(Logging.Category.Updating, $"DFU - Firmware image transfered: {percent}%");

          _updateProgress.OnNext(percent);

          progressTimeoutSub?.Dispose();
          // Restarting the timer on each percent change means the 30 seconds measure time without
          // progress, not the total transfer time.
          progressTimeoutSub = Observable.Timer(TimeSpan.FromSeconds(30)).Take(1).SubscribeWithErrorLogging(x =>
          {
            failedFromTimeout = true;
          });

          // The TransferComplete subscription is made only if percent equals exactly 99 at some
          // packet. Otherwise response stays null and the method returns false.
          if (percent == 99)
          {
            Log.Trace(Logging.Category.Updating, "DFU - 99% of firmware image transfered. Now listening for transfer response");
            // Uses a 30-second timeout instead of the default 10 and subscribes before the last
            // packets are sent, so the completion reply is not missed.
            response = responseHandler.SubscribeTo(responseHandler.TransferComplete, 30);
          }
        }
      }

      // Stops the watchdog once every packet has been written.
      progressTimeoutSub?.Dispose();

      Log.Trace(Logging.Category.Updating, "DFU - Setting update state to TransferComplete");
      _updateState.OnNext(UpdateState.TransferComplete);

      Log.Trace(Logging.Category.Updating, "DFU - Reading from version characteristic. This helps move along a transfer image response.");
      await ReadVersion();

      return response != null && await response.Tcs.Task;
    }

    /// <summary>
    /// Reads the version before and after writing the validate packet and awaits the
    /// ValidateFirmware reply. CommonUpdateTasks retries this step up to five times.
    /// </summary>
    async Task<bool> ValidateFirmware()
    {
      await ReadVersion();

      var response = responseHandler.SubscribeTo(responseHandler.ValidateFirmware);

      Log.Trace(Logging.Category.Updating, "DFU - Sending validate firmware packet");
      await DfuControlCharacteristic.WriteAsync(BleKnownParams.ValidateFirmwarePacket, true);

      await ReadVersion();

      return await response.Tcs.Task;
    }

    /// <summary>
    /// updateComplete is set and the watcher disposed before the activate write, since the device
    /// disconnects as it resets.
    /// </summary>
    async Task ActivateAndReset()
    {
      Log.Trace(Logging.Category.Updating, "DFU - Setting update state to ActivateAndReset");
      _updateState.OnNext(UpdateState.ActivateAndReset);

      updateComplete = true;
      disconnectSub?.Dispose();

      Log.Trace(Logging.Category.Updating, "DFU - Sending activate and reset packet");
      await DfuControlCharacteristic.WriteAsync(BleKnownParams.ActivateAndResetPacket, true);

      await Delay();
    }

    /// <summary>
    /// Writes the reset packet, then reconnects through CommonEnableDfuTasks, which builds a new
    /// responseHandler and control subscription.
    /// </summary>
    async Task ResetDfuDevice()
    {
      disconnectSub?.Dispose();
      await DfuControlCharacteristic.WriteAsync(BleKnownParams.ResetPacket, true);
      await Delay();
      await CommonEnableDfuTasks();
    }

    /// <summary>
    /// The value read is discarded. A read exception is logged and turned into false instead of
    /// propagating, and the callers in this class ignore the result.
    /// </summary>
    async Task<bool> ReadVersion()
    {
      Log.Trace(Logging.Category.Updating, "DFU - Reading from version characteristic");

      try
      {
        await DfuVersionCharacteristic.Read();
      }
      catch (Exception)
      {
        Log.Trace(Logging.Category.Updating, "DFU - Failed to read from version characteristic");
        return false;
      }

      Log.Trace(Logging.Category.Updating, "DFU - Successfully read from version characteristic");
      return true;
    }


    static async Task Delay(int seconds = 1)
    {
      await Task.Delay(TimeSpan.FromSeconds(seconds));
    }

    /// <summary>
    /// Disposes and nulls the three handles and the services, and clears the list so a later lookup
    /// starts empty.
    /// </summary>
    void DisposeCharacteristics()
    {
      isDfuDevice = false;

      DfuControlCharacteristic?.Dispose();
      DfuPacketCharacteristic?.Dispose();
      DfuVersionCharacteristic?.Dispose();

      DfuControlCharacteristic = null;
      DfuPacketCharacteristic = null;
      DfuVersionCharacteristic = null;

      services?.DoForEach(x => x?.Dispose());
      services?.Clear();
    }

    /// <summary>
    /// Subscriptions are disposed first so the disconnect below is neither routed to the response
    /// handler nor reported by the watcher.
    /// </summary>
    async Task ReleaseResources()
    {
      controlSub?.Dispose();
      disconnectSub?.Dispose();

      DisposeCharacteristics();

      if (device == null)
      {
        return;
      }

      await device.Disconnect();
      device = null;
    }

    /// <summary>
    /// ReleaseResources runs on the thread pool without being awaited, so Dispose can return before
    /// the device has disconnected.
    /// </summary>
    public void Dispose()
    {
      _updateState?.Dispose();
      _updateProgress?.Dispose();
      Task.Run(ReleaseResources);
    }
  }


  /// <summary>
  /// Parses control-point notifications and publishes each recognised response kind as a success or
  /// failure bool on its own subject.
  /// </summary>
  public class DfuResponseHandler
  {
    readonly Subject<bool> _dfuEnabled = new Subject<bool>();

    public IObservable<bool> DfuEnabled => _dfuEnabled;

    readonly Subject<bool> _initialized = new Subject<bool>();

    public IObservable<bool> Initialized => _initialized;

    readonly Subject<bool> _transferComplete = new Subject<bool>();

    public IObservable<bool> TransferComplete => _transferComplete;

    readonly Subject<bool> _validateFirmware = new Subject<bool>();

    public IObservable<bool> ValidateFirmware => _validateFirmware;


    /// <summary>
    /// Pushes false to all four streams, so any pending DfuResponseSubscription resolves as a
    /// failure.
    /// </summary>
    public void FailAll()
    {
      _dfuEnabled.OnNext(false);
      _initialized.OnNext(false);
      _transferComplete.OnNext(false);
      _validateFirmware.OnNext(false);
    }

    /// <summary>
    /// Ignores null input and any payload shorter than 3 bytes. The kinds are tested in order and
    /// only the first match is published; an unrecognised payload is dropped.
    /// </summary>
    public void ProcessResponse(byte[] response)
    {
      if (response == null)
      {
        return;
      }

      Log.Trace(Logging.Category.Updating, $"DFU - ResponseHandler received bytes: {BitConverter.ToString(response)}");

      if (response.Length < 3)
      {
        return;
      }

      if (BleKnownParams.IsFileSizeResponsePacket(response))
      {
        var result = BleKnownParams.IsSuccessfulFileSizeResponsePacket(response);
        Log.Trace(Logging.Category.Updating, $"DFU - ResponseHandler setting DfuEnabled to: {result}");
        _dfuEnabled.OnNext(result);
      }
      else if (BleKnownParams.IsInitResponsePacket(response))
      {
        var result = BleKnownParams.IsSuccessfulInitResponsePacket(response);
        Log.Trace(Logging.Category.Updating, $"DFU - ResponseHandler setting Initialized to: {result}");
        _initialized.OnNext(result);
      }
      else if (BleKnownParams.IsReceiveImageResponsePacket(response))
      {
        var result = BleKnownParams.IsSuccessfulReceiveImageResponsePacket(response);
        Log.Trace(Logging.Category.Updating, $"DFU - ResponseHandler setting TransferComplete to: {result}");
        _transferComplete.OnNext(result);
      }
      else if (BleKnownParams.IsValidateFirmwareResponsePacket(response))
      {
        var result = BleKnownParams.IsSuccessfulValidateFirmwareResponsePacket(response);
        Log.Trace(Logging.Category.Updating, $"DFU - ResponseHandler setting ValidateFirmware to: {result}");
        _validateFirmware.OnNext(result);
      }
    }

    /// <summary>
    /// Subscription starts at once, so call this before sending the request whose reply is awaited.
    /// The default timeout is 10 seconds.
    /// </summary>
    public DfuResponseSubscription SubscribeTo(IObservable<bool> response, int timeoutSeconds = 10)
    {
      return new DfuResponseSubscription(response, timeoutSeconds);
    }

    /// <summary>
    /// Tcs never faults: the first value sets it, and a timeout or stream error sets it to false.
    /// TrySetResult makes any later signal a no-op.
    /// </summary>
    public class DfuResponseSubscription
    {
      public TaskCompletionSource<bool> Tcs { get; } = new TaskCompletionSource<bool>();

      public DfuResponseSubscription(IObservable<bool> observedResponse, int timeoutSeconds)
      {
        // Timeout follows Take(1), so it limits the wait for the first value. The subscription
        // ends by itself after one value or the timeout.
        observedResponse.Take(1).Timeout(TimeSpan.FromSeconds(timeoutSeconds)).Subscribe(x =>
        {
          Log.Trace(Logging.Category.Updating, $"DFU - Response: {(x ? "SUCCESS" : "FAILED")}");
          Tcs.TrySetResult(x);
        }, 
        x =>
        {
          Log.Trace(Logging.Category.Updating, "DFU - Response timed out");
          Tcs.TrySetResult(false);
        });
      }
    }
  }
}
