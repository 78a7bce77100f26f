/*
 * Accepts a scanned BLE device only when its name passes the base check and the FitPro console
 * name check, its pair key is non-blank, and its name type matches a service this filter allows.
 */
using System;
using Shire.Core.Ble.Filter;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using System.Collections.Generic;
using Shire.Core.Ble.KnownTypes;
using Pelrenia.Core.Ble.KnownTypes;

namespace Shire.Core.Services.Update.Ble
{
    public class DfuDeviceFilter : BaseDeviceFilter
    {
        readonly HashSet<KnownService> validServices; 
        /// <summary>
        /// Dfu is always allowed. FitPro is added only when allowsFitPro is true, and that flag
        /// also admits the old-style device names.
        /// </summary>
        public DfuDeviceFilter(bool allowsFitPro = false) {
            validServices = new HashSet<KnownService>();
            validServices.Add(KnownServices.Dfu);
            if(allowsFitPro){
                validServices.Add(KnownServices.FitPro);
            }
        }

        protected override bool IsNameValid(IDevice device)
        {
            // A null, empty or whitespace pair key rejects the device even when its name is valid.
            return base.IsNameValid(device) && 
                FitProConsoleDeviceFilterUtil.HasValidDeviceName(device) &&
                !string.IsNullOrWhiteSpace(device.PairKey);

        }

        protected override bool SatisfiesAdditionalConditions(IDevice device)
        {
            // The checks run in order and stop at the first match. With the default constructor, a
            // device that only has a FitPro or old-style name gets false.
            if(FitProConsoleDeviceFilterUtil.HasValidDfuDeviceName(device) && validServices.Contains(KnownServices.Dfu))
                return true;
            if(FitProConsoleDeviceFilterUtil.HasValidFitProDeviceName(device) && validServices.Contains(KnownServices.FitPro))
                return true;
            if(FitProConsoleDeviceFilterUtil.HasValidOldDeviceName(device) && validServices.Contains(KnownServices.FitPro))
                return true;
            return false;
        }
    }
}
