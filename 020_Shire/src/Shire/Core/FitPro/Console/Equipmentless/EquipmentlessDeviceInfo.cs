/*
 * Describes the device as equipmentless, with fixed manufacturer and version numbers set once in
 * the constructor.
 */
using System;
using Shire.Core.FitPro.Equipment.DataObjects;
using Pelrenia.Core.Console;
using Pelrenia.FitPro1.DataObjects;

namespace Shire.Core.FitPro.Console.Equipmentless
{
	public class EquipmentlessDeviceInfo : DeviceInfo
	{
		public EquipmentlessDeviceInfo()
		{
			this.Device = Device.Equipmentless;
			this.Manufacturer = Manufacturer.Fenrevio;
			this.SoftwareVersion = 111;
			this.HardwareVersion = 111;
		}
	}
}
