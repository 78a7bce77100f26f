/*
 * Supplies a fixed set of mock fitness devices, one from each factory, for use in place of real
 * BLE devices. Each call builds a fresh array, so the lookup and add methods compare devices by Id
 * rather than by reference.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using fenreVio.Logger;
using Pelrenia.Core.Ble.Connection;
using Pelrenia.Core.Connection;

namespace Shire.Core.Ble.Connection.Mocks
{
    public static class MockDeviceUtil
	{
		static MockDevice[] GetMockDevices()
		{
			return new MockDevice[]
			{
				MockDevice.MockTreadmillFactory("R2D2"),
				MockDevice.MockBikeFactory("C3PO"),

				MockDevice.MockEllipticalFactory("BB-8"),
				MockDevice.MockVerticalEllipticalFactory("K2SO"),
				MockDevice.MockFreeStriderFactory("HL9K"),
				MockDevice.MockSpinBikeFactory("CHPE"),
				MockDevice.MockInclineBikeFactory("BNDR"),
				MockDevice.MockRowerFactory("DD13"),
				MockDevice.MockHybridFactory("DALK")
			};
		}
        
		public static void AddMockDevices(ObservableCollection<IDevice> devices)
		{
			foreach (var mockDevice in GetMockDevices())
			{
                SafelyAddDevice(devices, mockDevice);
			}
		}

        static void SafelyAddDevice(ObservableCollection<IDevice> devices, MockDevice device)
        {
            try
            {
                // A device whose Id is already present is skipped, so calling AddMockDevices again
                // does not add duplicates; any exception is logged, not thrown.
                if (devices.Any(x => x.Id.Equals(device.Id)))
                {
                    return;
				}
                devices.Add(device);
            }
            catch (Exception e)
            {
                Log.Error(LogTags.Ble, $"MockExtensions.SafelyAddDevice => {e}");
            }
        }

		public static NonConnectedMockDevice GetNonConnectedMockDevice(MockType type)
		{
			return new NonConnectedMockDevice(type.ToString(), type);
		}

		/// <summary>
		/// Builds the mock list anew and returns the first device with a matching Id, or false with
		/// a null device when none matches.
		/// </summary>
		public static bool TryGetMockDevice(Guid deviceGuid, out MockDevice mockDevice)
		{
			foreach (var device in GetMockDevices())
			{
				if (deviceGuid.Equals(device.Id))
				{
					mockDevice = device;
					return true;
				}
			}

			mockDevice = null;
			return false;
		}
	}
}
