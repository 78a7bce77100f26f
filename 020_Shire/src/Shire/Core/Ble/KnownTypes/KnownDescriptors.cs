using System;

namespace Shire.Core.Ble.KnownTypes
{
    /// <summary>
    /// The descriptors the BLE code names.
    /// </summary>
    public static class KnownDescriptors
    {
        public static readonly KnownDescriptor ClientCharacteristicConfiguration =
            new KnownDescriptor("Client Characteristic Configuration", new Guid("00002902-0000-1000-8000-00805F9B34FB"));

        /// <summary>
        /// The known descriptor with the id, else one named "Unknown Descriptor".
        /// </summary>
        public static KnownDescriptor Lookup(Guid id) =>
            id == ClientCharacteristicConfiguration.Id ? ClientCharacteristicConfiguration : new KnownDescriptor("Unknown Descriptor", id);
    }
}
