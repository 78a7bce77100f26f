using Android.Content;
using Android.Util;
using Java.Util;
using Shire.Android.Ble.Headphone;
using Shire.Core.Analytics;
using Shire.Core.Ble.Headphone;
using Pelrenia.Core.Ble;
using Pelrenia.Core.Ble.Service;
using System.Threading.Tasks;
using Wolf.Core.Services;

namespace Wolf.Android.Ble.Headphone
{
    /// <summary>
    /// Wolf specific wrapper around the base since we need to disable idle logout while doing bluetooth things
    /// </summary>
    public class WolfHeadphoneConnectionHelper : HeadphoneConnectionHelper
    {
        private readonly IIdleLogoutService idleLogoutService;

        /// <summary>
        /// The idle logout service is optional; every call on it is null-conditional, so without it
        /// the helper behaves like the base.
        /// </summary>
        public WolfHeadphoneConnectionHelper(Context context, IHeadphoneScanner scanner, IBleRadioStatusService bleRadioStatusService, HeadphoneDeviceFilterBase filter, ICoreAnalytics coreAnalytics, IPersistentBluetoothDevices persistentBluetoothDevices, IIdleLogoutService idleLogoutService = null) : base(context, scanner, bleRadioStatusService, filter, coreAnalytics)
        {
            this.idleLogoutService = idleLogoutService;
        }

        public override void BeginScan(int? timeoutSeconds = null)
        {
            // Idle logout is paused before scanning starts, so a logout cannot interrupt the scan.
            idleLogoutService?.SetActive(false);
            base.BeginScan(timeoutSeconds);
        }

        public override void EndScan()
        {
            // Idle logout resumes only after the base has fully stopped the scan.
            base.EndScan();
            idleLogoutService?.SetActive(true);
        }

        //Need to re-enable idle logout since now we are done with the bond. Doesn't necessarily mean we are disconnected because we may reconnect to the same device or another device
        public override async Task BondWithDevice(IHeadphone headphone)
        {
            idleLogoutService?.SetActive(false);
            // If bonding throws, the finally below still resumes idle logout.
            try
            {
                await base.BondWithDevice(headphone).ConfigureAwait(continueOnCapturedContext: false);
            }
            finally
            {
                idleLogoutService?.SetActive(true);
            }
        }
    }
}
