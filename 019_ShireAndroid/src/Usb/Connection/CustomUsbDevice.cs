/*
 * Finds, gets permission for, and claims a USB device matched by a fixed vendor id and ProductId,
 * publishing connection changes through WhenConnectionStateChanged. Connect rebuilds a receiver
 * for permission, attach and detach broadcasts and looks for the device, retrying each second
 * while it is absent; with permission it claims, otherwise it requests permission and the answer
 * arrives in OnReceive. Claims run on background tasks, one at a time behind a semaphore, retrying
 * every 500 ms within per-device limits. A detach disconnects and starts a five-second countdown
 * to a fatal report that an attach cancels.
 */
using System;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Hardware.Usb;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Android.Util;
using Shire.Core.Services.Fatality;
using Shire.Core.FitPro.Communication;
using Shire.Core.Usb.Connection;

namespace Shire.Android.Usb.Connection
{
    public class CustomUsbDevice : IAndroidUsbDevice
    {
        /// <summary>
        /// Gates only MyLog trace output; Disconnect errors are logged regardless.
        /// </summary>
        public bool LogsEnabled { get; set; } = true;
        public UsbProductId ProductId { get; set; } = UsbProductId.BrainBoard;

        private const string Tag = "Usb";
        public bool IsConnected { get; private set; }
        /// <summary>
        /// Backed by a plain Subject, so subscribers see only changes raised after they subscribe;
        /// read IsConnected for the current state.
        /// </summary>
        public IObservable<bool> WhenConnectionStateChanged => whenConnectionStateChanged;

        private readonly TimeSpan usbReconnectTimeout = TimeSpan.FromSeconds(5);
        private const string ActionUsbPermission = "com.fenrevio.standalone.USB_PERMISSION";
        /// <summary>
        /// Connect and CanAttemptClaim accept only devices with this vendor id.
        /// </summary>
        public const int VendorId = 8508;
        private const int MaxRetryAttempts = 20;

        private readonly Subject<bool> whenConnectionStateChanged = new Subject<bool>();
        private readonly Context context = Application.Context;
        private UsbManager usbManager;
        private RxBroadcastReceiverWrapper broadcastReceiver;
        private IDisposable usbDeviceSub;

        /// <summary>
        /// Id of the device last claimed; devices with a lower id are refused afterwards.
        /// </summary>
        private int lastDeviceId;
        /// <summary>
        /// Claim attempts per device id; entries only grow, so the limit holds for this object's
        /// lifetime.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<int, int> connectionAttemptsPerDevice = new System.Collections.Generic.Dictionary<int, int>();
        private int retryAttempts;
        /// <summary>
        /// Keeps a second Disconnect from releasing or disposing the interface again; a successful
        /// claim clears it.
        /// </summary>
        private bool isUsbInterfaceDisposed;
        /// <summary>
        /// Set by Connect(bool) and kept for every later Connect, including timer retries and those
        /// from OnReceive.
        /// </summary>
        private bool isHeadlessBikeVault;

        public UsbInterface UsbInterface { get; private set; }
        public UsbDeviceConnection UsbConnection { get; private set; }

        /// <summary>
        /// Created on each detach; an attach broadcast cancels it to stop the pending fatal report.
        /// </summary>
        private CancellationTokenSource cancellationTokenSource;
        private readonly SemaphoreSlim claimDeviceSs = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Disposes the previous receiver and subscription first, so repeated Connect calls from
        /// the retry timer don't pile up listeners.
        /// </summary>
        private void Initialize()
        {
            usbManager = (UsbManager)context.GetSystemService(Context.UsbService);
            broadcastReceiver?.Dispose();
            broadcastReceiver = new RxBroadcastReceiverWrapper(
                new IntentFilter(ActionUsbPermission),
                new IntentFilter(UsbManager.ActionUsbDeviceAttached),
                new IntentFilter(UsbManager.ActionUsbDeviceDetached)
            );
            broadcastReceiver.StartListening(context);
            usbDeviceSub?.Dispose();
            usbDeviceSub = broadcastReceiver.WhenBroadcastReceived.Subscribe(OnReceive);
        }

        public void Connect()
        {
            // TryGetDevice returning true means a retry was scheduled or a claim started; only a
            // present device without permission reaches the permission request, answered by an
            // ActionUsbPermission broadcast.
            MyLog("Connecting");
            IsConnected = false;
            Initialize();

            if (TryGetDevice(out var device))
            {
                return;
            }

            if (device == null)
            {
                return;
            }

            MyLog("Requesting USB Permissions");
            usbManager.RequestPermission(
                device,
                PendingIntent.GetBroadcast(context, 0, new Intent(ActionUsbPermission), 0));
        }

        public void Connect(bool headlessBike)
        {
            isHeadlessBikeVault = headlessBike;
            Connect();
        }

        private bool TryGetDevice(out UsbDevice device)
        {
            device =
                usbManager?.DeviceList.Select(x => x.Value).FirstOrDefault(x => x.VendorId == VendorId && x.ProductId == (int)ProductId);
            if (device == null)
            {
                // Without headless mode the lookup retries every second with no limit. In headless
                // mode it logs attempts 1 to 10; on the eleventh call retryAttempts is 10, so it
                // falls through with a null device, resets the counter and returns false, and
                // Connect stops.
                if (!isHeadlessBikeVault || retryAttempts < 10)
                {
                    MyLog($"USB Device null on attempt {++retryAttempts}");
                    Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(_ => { Connect(); });
                    return true;
                }
            }

            // Reached with a found device or past the headless limit, so the counter restarts for
            // the next absence.
            retryAttempts = 0;
            if (device != null && usbManager?.HasPermission(device) == true)
            {
                MyLog("USB Permissions set");
                SafelyClaimDevice(device);
                return true;
            }

            return false;
        }

        private void OnReceive(Intent intent)
        {
            MyLog("OnReceive");
            switch (intent.Action)
            {
                case ActionUsbPermission:
                    // A late permission answer after connecting doesn't start a second claim.
                    if (IsConnected)
                    {
                        return;
                    }

                    // These extras are the UsbManager granted flag and device. PermissionGranted
                    // runs right after the claim task starts, so the claim may not have finished;
                    // a denial calls Connect, which asks again.
                    if (intent.GetBooleanExtra("permission", false) && intent.HasExtra("device"))
                    {
                        var device = (UsbDevice)intent.GetParcelableExtra("device");
                        MyLog("Usb Permission Received with device " + device?.DeviceName);
                        SafelyClaimDevice(device);
                        PermissionGranted();
                    }
                    else
                    {
                        MyLog("Re requesting permissions");
                        Connect();
                    }

                    break;
                case UsbManager.ActionUsbDeviceDetached:
                    MyLog("Usb Detached");
                    // A detach broadcast without a device extra is treated as the watched device
                    // leaving.
                    if (intent.HasExtra("device"))
                    {
                        var device = (UsbDevice)intent.GetParcelableExtra("device");
                        if (device?.VendorId != VendorId)
                        {
                            MyLog("Detached Usb is not FitPro");
                            return;
                        }
                    }

                    Disconnect();
                    // Waits five seconds and reports a fatal USB fault unless an attach broadcast
                    // cancels the delay first (its token is made here, so an attach right after is seen).
                    cancellationTokenSource = new CancellationTokenSource();
                    Task.Run(async () =>
                    {
                        try
                        {
                            await Task.Delay(usbReconnectTimeout, cancellationTokenSource.Token);
                            if (Mvx.TryResolve(out IFatalityService fatalityService))
                            {
                                fatalityService.ReportFatalEvent(new UsbConnectionException());
                            }
                        }
                        catch (TaskCanceledException) when (cancellationTokenSource?.IsCancellationRequested == true)
                        {
                            MyLog("Usb re-attached before reporting fatal report");
                        }
                        finally
                        {
                            cancellationTokenSource?.Dispose();
                            cancellationTokenSource = null;
                        }
                    });
                    break;
                case UsbManager.ActionUsbDeviceAttached:
                    // Stops any pending fatal report from an earlier detach before reconnecting.
                    cancellationTokenSource?.Cancel();
                    // No vendor filter here; CanAttemptClaim applies it before any claim.
                    if (intent.HasExtra("device"))
                    {
                        var device = (UsbDevice)intent.GetParcelableExtra("device");
                        MyLog("Usb Attached with device " + device?.DeviceName);
                        SafelyClaimDevice(device);
                    }
                    else
                    {
                        MyLog("Usb Attached");
                        Connect();
                    }

                    break;
            }
        }

        protected virtual void PermissionGranted()
        {
        }

        private void SafelyClaimDevice(UsbDevice device)
        {
            // Runs off the broadcast thread. The loop ends on the first successful claim, which
            // also clears fatal USB state through RecoverIfNeeded, or when CanAttemptClaim
            // refuses; a failed claim waits 500 ms before the next try.
            Task.Run(async () =>
            {
                await claimDeviceSs.WaitAsync();
                while (CanAttemptClaim(device))
                {
                    if (ClaimUsbConnection(device))
                    {
                        if (Mvx.TryResolve(out IFatalityService fatalityService))
                        {
                            fatalityService.RecoverIfNeeded(typeof(UsbConnectionException), "Reconnected to USB device");
                        }

                        break;
                    }

                    await Task.Delay(TimeSpan.FromMilliseconds(500));
                }

                claimDeviceSs.Release();
            });
        }

        private bool CanAttemptClaim(UsbDevice device)
        {
            if (device == null || device.DeviceName == null)
            {
                MyLog("Not connecting to device since it doesn't have a name");
                return false;
            }

            if (device?.VendorId != VendorId)
            {
                MyLog("Not connecting to device since it is not a FitPro device");
                return false;
            }

            // Example: once device 1003 is claimed, a broadcast naming 1002 is refused.
            if (device.DeviceId < lastDeviceId)
            {
                MyLog($"Not connecting to {device.DeviceId} since it is an older connection than {lastDeviceId}");
                return false;
            }

            // A device with no entry counts as zero. Counts 0 through 20 pass and each claim adds
            // one first, so a device id gets at most 21 claims, roughly ten seconds at 500 ms
            // apart.
            var connectionAttempts = connectionAttemptsPerDevice.GetValueOrDefault(device.DeviceId);
            if (connectionAttempts > MaxRetryAttempts)
            {
                MyLog($"Not connecting to {device.DeviceName} since connection attempts exceed {MaxRetryAttempts}");
                return false;
            }

            if (device.InterfaceCount <= 0)
            {
                MyLog($"Not connecting to {device.DeviceName} since it only has {device.InterfaceCount} interfaces");
                return false;
            }

            return true;
        }

        private bool ClaimUsbConnection(UsbDevice device)
        {
            try
            {
                var connectionAttempts = connectionAttemptsPerDevice.GetValueOrDefault(device.DeviceId);
                MyLog($"Claiming usb connection to device: {device.DeviceName} after {connectionAttempts} attempts");
                // Counted before trying, so failures and exceptions count toward the limit.
                connectionAttemptsPerDevice[device.DeviceId] = connectionAttempts + 1;
                // Only the first interface is claimed; passing true to ClaimInterface forces off a
                // kernel driver holding it.
                var usbInterface = device.GetInterface(0);
                var usbDeviceConnection = usbManager.OpenDevice(device);
                if (usbDeviceConnection != null && usbDeviceConnection.ClaimInterface(usbInterface, true))
                {
                    MyLog($"Successfully connected to a FitPro USB device {device.DeviceId}");
                    UsbConnection = usbDeviceConnection;
                    UsbInterface = usbInterface;
                    isUsbInterfaceDisposed = false;
                    // State is set before OnNext, so subscribers reading IsConnected or the
                    // handles see the new connection.
                    lastDeviceId = device.DeviceId;
                    IsConnected = true;
                    whenConnectionStateChanged.OnNext(true);
                    return true;
                }
            }
            catch (Exception e)
            {
                MyLog($"An error occurred connecting to {device?.DeviceName}: {e}");
            }

            return false;
        }

        public void Disconnect()
        {
            try
            {
                // Publishes false first, even when nothing is connected. Close runs on every call,
                // while releasing and disposing the interface happen once until the next
                // successful claim; exceptions are logged, not thrown.
                IsConnected = false;
                whenConnectionStateChanged.OnNext(false);
                if (!isUsbInterfaceDisposed)
                {
                    UsbConnection?.ReleaseInterface(UsbInterface);
                }

                UsbConnection?.Close();
                if (!isUsbInterfaceDisposed)
                {
                    UsbInterface?.Dispose();
                }

                isUsbInterfaceDisposed = true;
            }
            catch (Exception e)
            {
                Log.Error(Tag, $"Exception thrown when trying to Disconnect in {GetType()}: {e}");
            }
        }

        private void MyLog(string msg)
        {
            if (LogsEnabled)
            {
                Log.Trace(Tag, msg);
            }
        }

        public void Dispose()
        {
            // Stops listening for broadcasts and disposes the handles without publishing a state
            // change.
            broadcastReceiver?.Dispose();
            usbDeviceSub?.Dispose();
            UsbInterface?.Dispose();
            UsbConnection?.Dispose();
        }
    }
}
