/*
 * Decides whether a scanned device passes a filter. A null device fails. So does a device whose
 * name is null, empty or whitespace. Subclasses can tighten the name test or add extra checks
 * through two overridable hooks, and the extra checks run only after the name test passes.
 */
using System.Reactive.Linq;
using fenreVio.Logger;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;

namespace Shire.Core.Ble.Filter
{
    public abstract class BaseDeviceFilter
    {
        /// <summary>
        /// Set once in the constructor to the runtime subclass name, so the trace line says which
        /// concrete filter accepted the device.
        /// </summary>
        readonly string filterName;

        protected BaseDeviceFilter()
        {
            filterName = GetType().Name;
        }

        public bool IsDeviceValid(IDevice device)
        {
            if (device == null) return false;

            if (!IsNameValid(device)) return false;

            if (!SatisfiesAdditionalConditions(device)) return false;

            Log.Trace("Ble", $"{GetType().Name}: Found device {device.Name} using {filterName}");
            return true;
        }

        protected virtual bool IsNameValid(IDevice device)
        {
            return !string.IsNullOrWhiteSpace(device?.Name);
        }

        protected virtual bool SatisfiesAdditionalConditions(IDevice device)
        {
            return true;
        }
    }
}
