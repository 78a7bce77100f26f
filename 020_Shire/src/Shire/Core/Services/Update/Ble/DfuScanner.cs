/*
 * Scans with DfuDeviceFilter until a device advertises a wanted pair key, comparing keys
 * case-insensitively. It returns the first match, or null on timeout, failure or a scan that ends
 * without a match.
 */
using Shire.Core.Ble.Scan;
using fenreVio.Logger;
using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Shire.Core.Ble.Filter;
using Shire.Core.Ble.KnownTypes;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using System.Collections.Generic;
using System.Linq;
using Result = System.Tuple<string,int>;
using Tuple = System.Tuple<string,int>;

namespace Shire.Core.Services.Update.Ble
{

    public class DfuScanner
    {

        /// <summary>
        /// Rx Timeout measures the gap before each next element, not the total time. In
        /// ScanForDfuPairKeys, Timeout comes before Where, so any filtered device resets the 35 s
        /// clock. In ScanForDfuDeviceWithPairKey, only matching devices do.
        /// </summary>
        const int DefaultTimeoutSeconds = 35;
        readonly IScanner scanner;

        public DfuScanner (IScanner scanner)
        {
            this.scanner = scanner;
        }

        /// <summary>
        /// Returns the caller's own tuple whose Item1 matched. An empty list never matches, so the
        /// result is null.
        /// </summary>
        public async Task<Tuple> ScanForDfuPairKeys(List<Tuple> tuples) {
            Log.Trace("Updating", "GetDfuPairKeys was called");
            Result result = null;
            try
            {
                // Dfu names only; FitPro and old-style names are rejected here.
                var filter = new DfuDeviceFilter();
                result = await scanner
                .ScanWithFilter(filter, 45)
                .Timeout(TimeSpan.FromSeconds(DefaultTimeoutSeconds))
                .Where(x=>tuples.Any(t => t.Item1.Equals(x.PairKey, StringComparison.InvariantCultureIgnoreCase)))
                .Select (x => tuples.FirstOrDefault(t => t.Item1.Equals(x.PairKey, StringComparison.InvariantCultureIgnoreCase)))
                .Take(1)
                .ToTask();
            } catch(TimeoutException)  {}
            catch(Exception ex)
            {
                // This also catches the InvalidOperationException that ToTask raises when the scan
                // completes with no element, so null is returned.
                Log.Error("Updating", "Error in GetUpdatableMachines", ex);
            }
            return result;
        }

        public virtual async Task<IDevice> ScanForDfuDeviceWithPairKey(String pairKey) {
            Log.Trace("Updating", string.Format("ScanForDfuDeviceWithPairKey() was called to search for pairkey: {0}", pairKey) );
            try {
                // Passing true also admits FitPro and old-style named devices.
                var filter = new DfuDeviceFilter(true);
                var result = await scanner.ScanWithFilter(filter, 45).Where(x => String.Equals(pairKey, x.PairKey, StringComparison.InvariantCultureIgnoreCase)).Timeout(TimeSpan.FromSeconds(DefaultTimeoutSeconds)).Take(1).ToTask();
                if(result != null)
                {
                    Log.Trace("Updating", string.Format("DFU - Device with pair key {0} found", pairKey) );
                    return result;
                }
            } catch(TimeoutException) {
                Log.Trace("Updating", string.Format("Timed out trying to find pair key \"{0}\"", pairKey) );
            } catch(Exception) {
            	Log.Error ("Updating", "DFU - Unable to Get IDevice from scan, setting device to null");
            } 
            // Reached on timeout, on any other failure, and on a scan that completes empty.
            return null;
            
        }


    }
}
