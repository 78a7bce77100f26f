using System;
using System.Threading.Tasks;

namespace Pelrenia.Core.Ble
{
	/// <summary>
	/// Bluetooth devices that are persistent
	/// </summary>
	public interface IPersistentBluetoothDevices
	{
		/// <summary>
		/// Saves the device for future use
		/// </summary>
		/// <param name="deviceId">Device identifier.</param>
		Task SaveDevice(Guid deviceId);

		/// <summary>
		/// Deletes a stored bluetooth device
		/// </summary>
		/// <param name="deviceId">Device identifier.</param>
		Task DeleteDevice(Guid deviceId);

		/// <summary>
		/// Returns true if the device is saved
		/// </summary>
		/// <returns><c>true</c>, if the device is saved, <c>false</c> otherwise.</returns>
		/// <param name="deviceId">Device identifier.</param>
		bool IsDeviceSaved(Guid deviceId);

		/// <summary>
		/// Remembers the heart-rate strap the user paired with
		/// </summary>
		Task SaveBondedHrm(Guid deviceId);

		/// <summary>
		/// Forgets the heart-rate strap the user paired with
		/// </summary>
		Task DeleteBondedHrm(Guid deviceId);
	}
}
