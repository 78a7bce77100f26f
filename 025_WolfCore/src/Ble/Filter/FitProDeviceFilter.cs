/*
 * Tightens the base device filter so a device passes only when both the base name check and the
 * FitPro console name check accept it.
 */
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.Filter;

namespace Wolf.Core.Ble.Filter
{
    public class FitProDeviceFilter : BaseDeviceFilter
    {
        protected override bool IsNameValid(IDevice device)
        {
            // && short-circuits, so the console name check runs only for devices the base check
            // already accepted.
            return base.IsNameValid(device) && FitProConsoleDeviceFilterUtil.HasValidDeviceName(device);
        }
    }
}
