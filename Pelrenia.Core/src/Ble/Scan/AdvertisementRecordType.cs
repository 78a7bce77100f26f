namespace Pelrenia.Core.Ble.Scan
{
    /// <summary>
    /// Advertisement data types (Bluetooth assigned numbers). DeviceAddress carries a virtual
    /// console's "ip[:port]" as text.
    /// </summary>
    public enum AdvertisementRecordType
    {
        Flags = 0x01,
        CompleteLocalName = 0x09,
        DeviceAddress = 0x1B,
        ManufacturerSpecificData = 0xFF,
        PREFERRED_IPV4_ADDRESS = DeviceAddress
    }
}
