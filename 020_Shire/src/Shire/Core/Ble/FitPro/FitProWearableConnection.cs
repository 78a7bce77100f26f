/*
 * Sets up a wearable FitPro connection after the base connect runs. It first subscribes to the DFU
 * control point and reads the DFU version, retrying once after one second if that fails. It then
 * caches the battery level characteristic so that GetBatteryLevel can read it later. Initialized
 * is set only once both setup steps have returned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using fenreVio.Logger;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.KnownTypes;
using Shire.Core.FitPro.Connection;
using Shire.Core.Services;
using Pelrenia.Core.Ble.KnownTypes;
using Pelrenia.Core.Ble.Service;

namespace Shire.Core.Ble.FitPro
{
    public class FitProWearableConnection : FitProConnection, FenreVioProWearableConnection
    {
        /// <summary>
        /// Stays null until InitBatteryService finds both the battery service and its level
        /// characteristic. While it is null, GetBatteryLevel returns -1.
        /// </summary>
        private ICharacteristic batteryLevel;

        public FitProWearableConnection(
            IDevice device,
            IBleRadioStatusService bluetoothStatusService)
            : base(device, bluetoothStatusService)
        {
        }

        protected override async Task Connected()
        {
            await base.Connected();
            // Each setup step fetches the device's service list on its own, and DFU setup always
            // runs before battery setup.
            await this.InitDfuService();
            await this.InitBatteryService();
            this.Initialized = true;
        }

        private async Task InitDfuService()
        {
            var services = await this.Device.GetServices();

            Log.Trace("Connection", "initializing dfu service");

            // AttemptDfuInit returns an empty string on success and an error message otherwise.
            var error = await this.AttemptDfuInit(services);

            if (!string.IsNullOrEmpty(error))
            {
                // The retry reuses the services list fetched above and does not query the device
                // again.
                await Task.Delay(1000);

                error = await this.AttemptDfuInit(services);

                if (!string.IsNullOrEmpty(error))
                {
                    // This is reached only when both attempts failed, and it passes on the second
                    // attempt's message.
                    ConnectionFailed(error);
                }
            }
        }

        /// <summary>
        /// Returns the first failure it meets, checking in order for the DFU service, the control
        /// point, then the version characteristic. Updates on the control point start before the
        /// version check, so a missing version characteristic still leaves those updates running.
        /// </summary>
        private async Task<string> AttemptDfuInit(List<IService> services)
        {
            var dfu = await this.TryGetServiceCharacteristics(services, KnownServices.Dfu.Id);

            if (dfu == null)
            {
                return "Could not get DFU service characteristics";
            }

            var control = dfu.FirstOrDefault(x => x.Id.Equals(KnownCharacteristics.DfuControlPoint.Id));
            var dfuVersion = dfu.FirstOrDefault(x => x.Id.Equals(KnownCharacteristics.DfuVersion.Id));

            if (control != null)
            {
                await control.StartUpdates();
            }
            else
            {
                return "No DFU control point characteristic found";
            }

            if (dfuVersion != null)
            {
                await dfuVersion.Read();
            }
            else
            {
                return "No DFU version characteristic found";
            }

            return string.Empty;
        }

        private async Task InitBatteryService()
        {
            Log.Trace("Connection", "initializing battery service");

            var services = await this.Device.GetServices();
            var batteryService = services.FirstOrDefault(x => x.Id.Equals(KnownServices.BatteryService.Id));

            if (batteryService == null)
            {
                // A device with no battery service leaves batteryLevel null, and this is not
                // reported as an error.
                return;
            }

            var battery = await batteryService.GetCharacteristics();

            this.batteryLevel = battery.FirstOrDefault(x => x.Id.Equals(KnownCharacteristics.BatteryLevel.Id));
        }

        public async Task<int> GetBatteryLevel()
        {
            if (this.batteryLevel == null)
            {
                return -1;
            }

            var result = await this.batteryLevel.Read();

            // Only a one-byte reply is accepted, so a reply of 0x4B gives 75. An empty, null or
            // longer reply gives -1.
            if (result != null && result.Length == 1)
            {
                return result[0];
            }

            return -1;
        }
    }
}
