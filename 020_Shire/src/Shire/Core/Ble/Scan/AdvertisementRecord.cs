using System;

namespace Shire.Core.Ble.Scan
{
    /// <summary>
    /// Store a single advertisement record with type and data.
    /// </summary>
    public class AdvertisementRecord
    {
        public AdvertisementRecordType Type { get; }
        public byte[] Data { get; }

        public AdvertisementRecord(AdvertisementRecordType type, byte[] data)
        {
            this.Type = type;
            this.Data = data;
        }

        public override String ToString()
        {
            // Data may be null, since the constructor accepts null.
            return String.Format("Adv rec [Type {0}; Data {1}]",
                                 Type, Data == null ? "null" : BitConverter.ToString(Data));
        }
    }
}
