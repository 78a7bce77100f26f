/*
 * Narrows the base Android USB device to FitProVendorId and the product ids in FitProProductIds.
 * Each change of the connection state to disconnected sends a disconnect report with device and
 * version details through ReportHelper. Once USB permission is granted, it starts the SplashScreen
 * activity.
 */
using Android.Content;
using Pelrenia.Core.Services.Fatality;
using Pelrenia.Core.Util;
using Pelrenia.Usb;
using Pelrenia.Usb.Android;
using Pelrenia.Usb.Android.Permissions;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Wolf.Android.Views;
using Wolf.Core.Util;

namespace Wolf.Android.BrainBoard
{
    public class WolfUsbDevice : BaseAndroidUsbDevice
    {
        public const int FitProVendorId = 8508;

        private const string DisconnectTag = "Built-In Hardware Disconnected";
        private readonly ReportHelper reporter;

        protected override IReadOnlyList<int> ValidProductIds => FitProProductIds;

        protected override int VendorId { get; } = FitProVendorId;

        public WolfUsbDevice(IUsbPermissionService usbPermissionService, IFatalityService fatalityService)
            : base(usbPermissionService, fatalityService)
        {
            // Created before the subscription below, because the disconnect handler reads it.
            reporter = new ReportHelper(DisconnectTag, TimeSpan.FromMinutes(5));
            WhenConnectionStateChanged
                .Where(connected => !connected)
                .SubscribeAsync(async _ => await ReportDeviceDisconnect());
        }

        private async Task ReportDeviceDisconnect()
        {
            // The null-conditional reads let the report go out with null values when the device
            // information or local settings are missing.
            await reporter.Track(new Dictionary<string, object>
            {
                ["machinePartNumber"] = reporter.DeviceInformation?.SoftwareNumber,
                ["isBuiltIn"] = reporter.DeviceInformation?.IsBuiltIn,
                ["version"] = reporter.LocalSettings?.CurrentVersion
            });
        }

        protected override void PermissionGranted()
        {
            // The application context is not an activity, so Android requires
            // ActivityFlags.NewTask to start an activity from it.
            var context = global::Android.App.Application.Context;
            var intent = new Intent(context, typeof(SplashScreen));
            intent.AddCategory(Intent.CategoryDefault);
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }

        public static readonly IReadOnlyList<int> FitProProductIds = new List<int>
        {
            2,
            3
        };
    }
}
