/*
 * Console variant of the FitPro connection. Once the base Connected work finishes, it only marks
 * itself initialized and does no extra service setup.
 */
using System.Threading.Tasks;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Services;
using Pelrenia.Core.Ble.Service;

namespace Shire.Core.Ble.FitPro
{
    public class FitProConsoleConnection : FitProConnection
    {
        public FitProConsoleConnection(
            IDevice device,
            IBleRadioStatusService bluetoothStatusService)
            : base(device, bluetoothStatusService)
        {
        }

        protected override async Task Connected()
        {
            await base.Connected();

            // This is set after the awaited base call, so Initialized never turns true before base
            // setup is done.
            this.Initialized = true;
        }
    }
}
