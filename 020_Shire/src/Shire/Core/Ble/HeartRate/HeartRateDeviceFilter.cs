/*
 * Accepts a device as a heart rate device when its supported services include the heart rate
 * service, on top of whatever conditions the base filter checks.
 */
using System.Linq;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.Filter;
using Shire.Core.Ble.KnownTypes;
using Pelrenia.Core.Ble.KnownTypes;

namespace Shire.Core.Ble.HeartRate
{
    /// <summary>
    /// Device filter for identifying heart rate (HR) devices
    /// </summary>
    public class HeartRateDeviceFilter  : BaseDeviceFilter
    {
        #region public methods
        protected override bool SatisfiesAdditionalConditions(IDevice device)
        {
            // A single match anywhere in the device's supported service list is enough.
            return device.SupportedServices.Contains(KnownServices.HeartRate);
        }
        #endregion public methods
    }
}
