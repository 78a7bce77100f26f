/*
 * Pairs an advertisement record type with its raw payload bytes, both fixed at construction, and
 * renders them as text with the payload written as hyphen-separated hex.
 */
using System;

namespace Pelrenia.Core.Ble.Scan
{
    public class AdvertisementRecord
    {
        public AdvertisementRecordType Type { get; }
        public byte[] Data { get; }
        
        public AdvertisementRecord(AdvertisementRecordType type, byte[] data)
        {
            Type = type;
            Data = data;
        }

        public override string ToString()
        {
            // Data may be null, since the constructor accepts null.
            return $"Adv rec [Type {Type}; Data {(Data == null ? "null" : BitConverter.ToString(Data))}]";
        }
    }
}
