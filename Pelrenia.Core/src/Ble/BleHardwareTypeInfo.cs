/*
 * Holds the hardware type fields parsed from a device's advertisement: a byte array for the type
 * plus a revision byte and a device-type byte, all set only through the constructor.
 */
namespace Pelrenia.Core.Ble
{
    public class BleHardwareTypeInfo
    {
        public byte[] DeviceHardwareType { get; private set; }
        public byte RevisionByte { get; private set; }
        public byte DeviceTypeByte { get; private set; }

        public BleHardwareTypeInfo(byte[] deviceHardwareType, byte revisionByte, byte deviceTypeByte)
        {
            DeviceHardwareType = deviceHardwareType;
            RevisionByte = revisionByte;
            DeviceTypeByte = deviceTypeByte;
        }
    }
}
