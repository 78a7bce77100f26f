/*
 * Connect registers for attach and detach broadcasts once. It polls the device list every second
 * until a matching device is present, then checks or requests permission and claims the device on
 * a background task. Claims are serialized by a semaphore, and the already-connected check makes a
 * second claim a no-op. IsConnected, UsbInterface and UsbConnection are set together on a
 * successful claim and cleared together by Disconnect. Subscribers see true after each claim and
 * false only when a connected device disconnects. A detach starts a five-second timer; a matching
 * attach or a new detach cancels it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Hardware.Usb;
using fenreVio.Logger;
using Pelrenia.Core.Services.Fatality;
using Pelrenia.Usb.Android.Permissions;
using Pelrenia.Usb.Android.Util;
using Shire.Android.Usb.Connection;
using Shire.Core.FitPro.Communication;

namespace Pelrenia.Usb.Android
{
    /// <summary>
    /// Finds the first attached device of VendorId with one of ValidProductIds, asks for access
    /// through the permission service, claims its first interface and publishes the connection
    /// state. A detach of that vendor's device disconnects and reports a fatal USB fault unless the
    /// device is back within five seconds.
    /// </summary>
    public abstract class BaseAndroidUsbDevice : IAndroidUsbDevice
    {
        private const string Tag = "Usb";
        /// <summary>
        /// This is how long a detached device has to come back before a fatal USB fault is
        /// reported.
        /// </summary>
        private readonly TimeSpan reconnectTimeout = TimeSpan.FromSeconds(5);
        private readonly IUsbPermissionService usbPermissionService;
        private readonly IFatalityService fatalityService;
        private readonly Subject<bool> whenConnectionStateChanged = new Subject<bool>();
        private readonly Context context = Application.Context;
        /// <summary>
        /// The count of one lets one Claim run at a time, so Connect and an attach broadcast cannot
        /// open the device twice.
        /// </summary>
        private readonly SemaphoreSlim claimSs = new SemaphoreSlim(1, 1);
        private RxBroadcastReceiver broadcastReceiver;
        private IDisposable broadcastSub;
        private IDisposable retrySub;
        /// <summary>
        /// Held so that a later attach, a later detach or Dispose can cancel the pending fault
        /// report.
        /// </summary>
        private CancellationTokenSource detachCts;
        private UsbManager usbManager;

        protected abstract IReadOnlyList<int> ValidProductIds { get; }

        protected abstract int VendorId { get; }

        public bool IsConnected { get; private set; }

        public IObservable<bool> WhenConnectionStateChanged => whenConnectionStateChanged;

        public UsbInterface UsbInterface { get; private set; }

        public UsbDeviceConnection UsbConnection { get; private set; }

        protected BaseAndroidUsbDevice(IUsbPermissionService usbPermissionService, IFatalityService fatalityService)
        {
            this.usbPermissionService = usbPermissionService;
            this.fatalityService = fatalityService;
        }

        public void Connect()
        {
            usbManager = (UsbManager)context.GetSystemService(Context.UsbService);
            // The receiver is made only once, so the one-second retries do not register it again.
            if (broadcastReceiver == null)
            {
                broadcastReceiver = new RxBroadcastReceiver(
                    new IntentFilter(UsbManager.ActionUsbDeviceAttached),
                    new IntentFilter(UsbManager.ActionUsbDeviceDetached));
                broadcastSub = broadcastReceiver.WhenBroadcastReceived.Subscribe(OnReceive);
                broadcastReceiver.StartListening(context);
            }

            // If usbManager is null, this yields null and the retry path runs.
            var device = usbManager?.DeviceList.Values.FirstOrDefault(IsValidDevice);
            if (device == null)
            {
                // Looks again every second until the board shows up.
                retrySub?.Dispose();
                // The timer fires once, and the Connect it calls schedules the next try. Disposing
                // the previous timer first keeps only one try pending.
                retrySub = Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(_ => Connect());
                return;
            }

            // Connect returns before the device is claimed. Watch WhenConnectionStateChanged for
            // the result.
            Task.Run(() => ClaimWithPermission(device));
        }

        private bool IsValidDevice(UsbDevice device) =>
            device != null && device.VendorId == VendorId && ValidProductIds.Contains(device.ProductId);

        private async Task ClaimWithPermission(UsbDevice device)
        {
            if (usbPermissionService.HasPermission(device))
            {
                await Claim(device);
                return;
            }

            Log.Trace(Tag, "Requesting USB permission");
            // If the user denies access, nothing is claimed and no retry is scheduled here. A
            // later attach broadcast starts over.
            if (await usbPermissionService.RequestPermission(device))
            {
                await Claim(device);
                // This runs after Claim returns, whether or not the claim succeeded.
                PermissionGranted();
            }
        }

        private async Task Claim(UsbDevice device)
        {
            await claimSs.WaitAsync();
            try
            {
                // With the semaphore, a claim already won by the other path makes this one return.
                // A device with no interfaces is never claimed.
                if (IsConnected || device.InterfaceCount <= 0)
                {
                    return;
                }

                var usbInterface = device.GetInterface(0);
                var usbConnection = usbManager.OpenDevice(device);
                // Passing force as true lets Android detach a kernel driver that holds the
                // interface.
                if (usbConnection != null && usbConnection.ClaimInterface(usbInterface, true))
                {
                    UsbInterface = usbInterface;
                    UsbConnection = usbConnection;
                    IsConnected = true;
                    // Clears a fault that ReportFaultUnlessReattached raised earlier.
                    fatalityService?.RecoverIfNeeded(typeof(UsbConnectionException), "Reconnected to USB device");
                    // The event comes last, so subscribers such as the console connection find
                    // UsbInterface and UsbConnection already set.
                    whenConnectionStateChanged.OnNext(true);
                }
                else
                {
                    // A connection that opened but could not be claimed is closed, and IsConnected
                    // stays false.
                    usbConnection?.Close();
                }
            }
            catch (Exception e)
            {
                Log.Error(Tag, $"Failed to claim {device.DeviceName}: {e}");
            }
            finally
            {
                claimSs.Release();
            }
        }

        private void OnReceive(Intent intent)
        {
            var device = intent.GetParcelableExtra(UsbManager.ExtraDevice) as UsbDevice;
            switch (intent.Action)
            {
                case UsbManager.ActionUsbDeviceAttached:
                    if (IsValidDevice(device))
                    {
                        // Cancels the fault report now, before the claim's result is known.
                        detachCts?.Cancel();
                        Task.Run(() => ClaimWithPermission(device));
                    }

                    break;
                case UsbManager.ActionUsbDeviceDetached:
                    // Product ids are not checked here. Any device of this vendor, or a broadcast
                    // with no device, counts as the board leaving. For example, the board going
                    // from product 2 to its bootloader at product 3 disconnects here.
                    if (device != null && device.VendorId != VendorId)
                    {
                        return;
                    }

                    Disconnect();
                    ReportFaultUnlessReattached();
                    break;
            }
        }

        private void ReportFaultUnlessReattached()
        {
            // A second detach restarts the five-second window.
            detachCts?.Cancel();
            var cts = detachCts = new CancellationTokenSource();
            // The continuation also runs when the delay is cancelled, and t.IsCanceled filters
            // that case out. For example, with a detach at 0 s and no return, the fault is
            // reported at 5 s. If a matching attach arrives at 3 s, the delay is cancelled and
            // nothing is reported.
            Task.Delay(reconnectTimeout, cts.Token).ContinueWith(t =>
            {
                // Also skips the report when the device came back by Connect's own polling, which
                // never cancels the timer.
                if (!t.IsCanceled && !IsConnected)
                {
                    fatalityService?.ReportFatalEvent(new UsbConnectionException());
                }
            });
        }

        /// <summary>
        /// Called once the user has granted access and the device is claimed.
        /// </summary>
        protected virtual void PermissionGranted()
        {
        }

        public void Disconnect()
        {
            // Captured before clearing, so only a connected-to-disconnected change publishes
            // false. Repeated calls publish nothing.
            var wasConnected = IsConnected;
            IsConnected = false;
            try
            {
                if (UsbInterface != null)
                {
                    UsbConnection?.ReleaseInterface(UsbInterface);
                }

                UsbConnection?.Close();
            }
            catch (Exception e)
            {
                Log.Error(Tag, $"Exception thrown when trying to Disconnect in {GetType()}: {e}");
            }

            // Cleared even if releasing or closing threw.
            UsbConnection = null;
            UsbInterface = null;
            if (wasConnected)
            {
                whenConnectionStateChanged.OnNext(false);
            }
        }

        public void Dispose()
        {
            // Stops the retry poll and the pending fault report first, then releases the device,
            // and only then stops listening for broadcasts.
            retrySub?.Dispose();
            detachCts?.Cancel();
            Disconnect();
            broadcastSub?.Dispose();
            broadcastReceiver?.Dispose();
        }
    }
}
