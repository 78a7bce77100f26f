/*
 * A mock platform device that is never connected, with the given name and a GUID-string identifier
 * derived from the mock type.
 */
using Pelrenia.Core.Connection;
using Pelrenia.Core.Ble.Connection;
namespace Shire.Core.Ble.Connection.Mocks
{
    public class NonConnectedMockPlatformDevice : IPlatformDevice
    {
        public string CommonIdentifier { get; }
        public string Name { get; }
        public string ShortIdentifier => CommonIdentifier;
        public object NativeDevice { get; }

        public NonConnectedMockPlatformDevice(string name, MockType type)
        {
            Name = name;
            // The mock type's integer value fills the first GUID field, so each distinct MockType
            // value gives a different identifier, the same on every run.
            CommonIdentifier = new System.Guid((int) type, 1, 0, new byte[8]).ToString();
        }
    }
}
