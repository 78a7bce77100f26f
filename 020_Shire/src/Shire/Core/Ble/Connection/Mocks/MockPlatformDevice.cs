/*
 * Platform device for mock devices, whose identifier is derived from the mock type.
 */
using Pelrenia.Core.Connection;
using Shire.Core.Ble.Connection;
using Pelrenia.Core.Ble.Connection;
using System;

namespace Shire.Core.Ble.Connection.Mocks
{
    public class MockPlatformDevice : IPlatformDevice
    {
        public string CommonIdentifier { get; }

		public string Name { get; }
        public object NativeDevice { get; }
        public string ShortIdentifier
        {
            get
            {
                return CommonIdentifier;
            }
        }

		public MockPlatformDevice(string name, MockType type)
		{
			Name = name;
			// The mock type's number becomes the Guid's first field and every other part is zero.
			// For example, a type numbered 3 gives 00000003-0000-0000-0000-000000000000, which
			// DeviceBase.ParseDeviceId parses back unchanged as the device Id.
			CommonIdentifier = new Guid((int)type, 0, 0, new byte[8]).ToString();
		}
    }
}
