/*
 * Turns an Android scan record into a list of advertisement records. Only the
 * manufacturer-specific data entries are read. ParseScanRecord creates the list and hands it to
 * TryAddManufacturerData, which adds one record for each entry that passes its checks.
 */
using System.Collections.Generic;
using Android.Bluetooth.LE;
using Pelrenia.Core.Ble.Scan;

namespace Shire.Android.Ble.Connection
{
    public static class AdvertisementDataParser
    {
        /// <summary>
        /// Returns an empty list, not null, when the record is null or none of its manufacturer
        /// entries are usable.
        /// </summary>
        public static List<AdvertisementRecord> ParseScanRecord(ScanRecord scanRecord)
        {
            var records = new List<AdvertisementRecord>();
            
            TryAddManufacturerData(scanRecord, records);

            return records;
        }

        static void TryAddManufacturerData(ScanRecord scanRecord, List<AdvertisementRecord> records)
        {
            if (scanRecord?.ManufacturerSpecificData == null)
                return;

            for (var i = 0; i < scanRecord.ManufacturerSpecificData.Size(); i++)
            {
                // Reads the manufacturer key at position i, then fetches that key's bytes. Only
                // the bytes are stored in the record; the key is not.
                var key = scanRecord.ManufacturerSpecificData.KeyAt(i);
                var specificData = scanRecord.GetManufacturerSpecificData(key);

                // Drops null payloads and payloads shorter than two bytes; for example, a one-byte
                // entry adds nothing.
                if (specificData == null || specificData.Length < 2)
                    continue;
                
                records.Add(new AdvertisementRecord(AdvertisementRecordType.ManufacturerSpecificData, specificData));
            }
        }
    }
}
