/*
 * Carries raw BLE bytes, the UUID they belong to, and which kind of read, write or change produced
 * them.
 */
namespace Shire.Core.Ble.Connection
{
	public class DataPacket
	{
		public byte[] Bytes;
		public string Uuid;
		public CommType Type;

		public DataPacket (CommType type, byte[] bytes, string uuid)
		{
			Type = type;
			Bytes = bytes;
			Uuid = uuid;
		}

		public enum CommType
		{
			CharacteristicChange,
			CharacteristicRead,
			CharacteristicWrite,
			DescriptorWrite,
			DescriptorRead
		}
	}
}
