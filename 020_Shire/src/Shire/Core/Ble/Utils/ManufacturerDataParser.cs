/*
 * Pulls a pair key and a four-byte hardware type from the first manufacturer-specific
 * advertisement record of a device. The private parser strips optional leading preamble bytes,
 * matches what remains against several wildcard layouts, and hands back each sequence through an
 * out parameter, or null when it is absent or the wrong length. Both extension methods share that
 * parser. One formats the two pair key bytes as hex with their order swapped. The other splits the
 * hardware bytes into a swapped pair key, a hardware type and a system type.
 */
using System;
using System.Linq;
using fenreVio.Logger;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using Shire.Core.Ble.FitPro;
using Shire.Core.Ble.Scan;
using Shire.Core.Util.Extensions;

namespace Shire.Core.Ble.Utils
{
    public static class ManufacturerDataParser
    {
        #region private constants
        const int PairKeySize = 2;// The Pair Key is only the last two bytes
        #endregion private constants
        
        #region private methods
        /// <summary>
        /// Both outputs are assigned on every path. They are null when the device, the record or
        /// its data is missing, when the data is under two bytes, or when no layout matches.
        /// </summary>
        static void ParsePairKeyAndHardwareTypeSequences(IDevice device, 
                                              out byte[] pairKeyBytes, out byte[] hardwareTypeBytes)
        {
            if (device == null)
            {
                pairKeyBytes = null;
                hardwareTypeBytes = null;
                return;
            }
            
            var manufacturerSpecificDataAdvertisements = device.AdvertisementRecords;
            // Only the first manufacturer-specific record is read, and later records of that type
            // are ignored.
            var manufacturerSpecificDataAdvertisement = (manufacturerSpecificDataAdvertisements != null) ? manufacturerSpecificDataAdvertisements.FirstOrDefault ( d => d.Type == AdvertisementRecordType.ManufacturerSpecificData) : null;
            if (manufacturerSpecificDataAdvertisement == null)
            {
                // Happens when we scan.
                pairKeyBytes = null;
                hardwareTypeBytes = null;
                return;
            }
            
            // PairKeySize doubles as the minimum data length, because the shortest accepted layout
            // is a bare two-byte key.
            if (manufacturerSpecificDataAdvertisement.Data == null || manufacturerSpecificDataAdvertisement.Data.Length < PairKeySize) 
            {
                pairKeyBytes = null;
                hardwareTypeBytes = null;
                return;
            }
            
            var manufacturerInfoDataByteList = manufacturerSpecificDataAdvertisement.Data.ToList();
            
            // If it contains the extra A5 preamble remove it
            if (manufacturerInfoDataByteList.First() == 0xA5)
                manufacturerInfoDataByteList = manufacturerInfoDataByteList.Skip(1).ToList();
            
            // The advertisement can contain the FF 02 preamble (as in the Rev 1.6 of the SS/HR). Remove it if present
            if (manufacturerInfoDataByteList.First() == 0x01)
                manufacturerInfoDataByteList = manufacturerInfoDataByteList.Skip(1).ToList();
            
            // The advertisement can contain the FF 02 preamble (as in the TR). Remove it if present
            if (manufacturerInfoDataByteList.Count() > 2 && manufacturerInfoDataByteList.First() == 0x02)
                manufacturerInfoDataByteList = manufacturerInfoDataByteList.Skip(1).ToList();
            
            // The eight-byte layouts are tried before the shorter ones because each also begins
            // with a shorter pattern, either CC plus four bytes or DD plus two.
            if (manufacturerInfoDataByteList.Take (8).ToArray ().WildcardSequenceEquals ( new byte?[] {0xCC, null, null, null, null, 0xDD, null, null}))
            {
                // Taurus 1.7, 1.8
                hardwareTypeBytes = manufacturerInfoDataByteList.Skip(1).Take(4).ToArray();
                pairKeyBytes = manufacturerInfoDataByteList.Skip(6).Take(2).ToArray();
            }
            else if (manufacturerInfoDataByteList.Take (8).ToArray ().WildcardSequenceEquals (new byte?[] {0xDD, null, null, 0xCC, null, null, null, null})) 
            {
                // Some Taurus R1.7/R1.8
                pairKeyBytes = manufacturerInfoDataByteList.Skip(1).Take(2).ToArray();
                hardwareTypeBytes = manufacturerInfoDataByteList.Skip(4).Take(4).ToArray ();
            } 
            else if (manufacturerInfoDataByteList.Take(3).ToArray().WildcardSequenceEquals (new byte?[] {0xDD, null, null})) 
            {
                // SNX, XSS, FTMS, XHR1.2, HR Strap
                pairKeyBytes = manufacturerInfoDataByteList.Skip(1).Take (2).ToArray ();
                hardwareTypeBytes = null;
            } 
            else if (manufacturerInfoDataByteList.Take(5).ToArray().WildcardSequenceEquals (new byte?[] {0xCC, null, null, null, null})) 
            {
                // XS
                hardwareTypeBytes = manufacturerInfoDataByteList.Skip(1).Take (4).ToArray ();
                pairKeyBytes = null;
            }
            else if(manufacturerInfoDataByteList.Count() == PairKeySize)
            {
                hardwareTypeBytes = null;
                pairKeyBytes = manufacturerInfoDataByteList.Take(PairKeySize).ToArray();
            }
            else
            {
                // Unknown manufacturer data
                pairKeyBytes = null;
                hardwareTypeBytes = null;
            }
            
            // Take yields fewer bytes when the data runs out, so a slice shorter than four bytes,
            // or two for the key, is dropped rather than returned partially.
            if (hardwareTypeBytes?.Length != 4)
                hardwareTypeBytes = null;
            
            if (pairKeyBytes?.Length != PairKeySize)
                pairKeyBytes = null;
        }
        #endregion private methods
        
        
        #region extension methods
        /// <summary>
        /// Returns the key as four uppercase hex digits, with the second byte first: key bytes
        /// 0x34, 0x12 give "1234". When parsing yields no key, indexing the null array throws, and
        /// the catch logs the error and returns null.
        /// </summary>
        public static string GetManufacturerDataPairKey(this IDevice device)
        {
            try
            {
                byte[] pairKeyBytes, hardwareTypeBytes;
                ParsePairKeyAndHardwareTypeSequences (device, out pairKeyBytes, out hardwareTypeBytes);
    
                // The key in manufacturer data is big-endian (and the PairKey is little endian)
                return$"{pairKeyBytes[1]:X2}{pairKeyBytes[0]:X2}"; 
            }
            catch(Exception ex)
            {
                Log.Error(nameof(Core.Ble), "Failed to get pair key", ex);
                return null;
            }
        }
        
        /// <summary>
        /// Returns null when no four-byte hardware sequence was found. The pair key output of the
        /// parser is not used here.
        /// </summary>
        public static BleHardwareTypeInfo GetHardwareTypeInfo(this IDevice device)
        {
            byte[] pairKeyBytes;
            
            byte[] hardwareTypeBytes;
            ParsePairKeyAndHardwareTypeSequences (device, out pairKeyBytes, out hardwareTypeBytes);
            
            if (hardwareTypeBytes == null)
            {
                return null;
            }
            
            // The first two hardware bytes are reversed, so 0x34, 0x12 becomes {0x12, 0x34}, the
            // same order in which GetManufacturerDataPairKey prints a key.
            var pairKey = new byte[] {hardwareTypeBytes [1], hardwareTypeBytes [0]}; 
            var hardwareType = hardwareTypeBytes [2];
            var systemType = hardwareTypeBytes [3];
            
            return new BleHardwareTypeInfo(pairKey, hardwareType, systemType);
        }
        #endregion extension methods
    }
}
