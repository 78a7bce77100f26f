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
            // Data must not be null; BitConverter.ToString throws on a null array.
            return $"Adv rec [Type {Type}; Data {BitConverter.ToString(Data)}]";
        }
    }
}
