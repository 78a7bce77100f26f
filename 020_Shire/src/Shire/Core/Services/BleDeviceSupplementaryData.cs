using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Logger;
using Newtonsoft.Json;
using Shire.Core.Util;

namespace Shire.Core.Services
{
	public interface IBleDeviceSupplementaryDataService
	{
		/// <summary>
		/// Returns the <see cref="BleDeviceSupplementaryData"/> that matches the supplied hardware info, or null
		/// if there is no match.
		/// </summary>
		/// <returns>The supplementary data for device.</returns>
		/// <param name="hardwareTypeKey">A string to look up the extra data with. See <see cref="BleDeviceHardwareType"/>.</param>
		BleDeviceSupplementaryData SupplementaryDataForDevice(string hardwareTypeKey);
	}

	public class BleDeviceSupplementaryData
	{
		public string SoftwarePartNumber { get; set; }
		public string ModelNumber { get; set; }
		public string Name { get; set; }
	}

	/// <summary>
	/// The dictionary is static, so one download serves all instances; until it finishes, lookups
	/// return null.
	/// </summary>
	public abstract class BleDeviceSupplementaryDataServiceBase : IBleDeviceSupplementaryDataService
	{
		protected static Dictionary<string, BleDeviceSupplementaryData> Dictionary { get; private set; }

		private bool isDownloading;

		protected BleDeviceSupplementaryDataServiceBase()
		{
			// isDownloading is per instance, so it does not stop another instance from starting a
			// second download.
			if (Dictionary == null && !isDownloading)
			{
				Task.Run(DownloadDictionary);
			}
		}

		public BleDeviceSupplementaryData SupplementaryDataForDevice(string hardwareTypeKey)
		{
			if (Dictionary == null)
			{
				return null;
			}

			if (!Dictionary.ContainsKey(hardwareTypeKey))
			{
				return null;
			}

			return Dictionary[hardwareTypeKey];
		}

		protected abstract System.Uri RemoteJsonDictionaryUri { get; }

		async Task DownloadDictionary()
		{
			isDownloading = true;
			try
			{
				Dictionary = await JsonDownloadUtil.DownloadAndParseJson<Dictionary<string, BleDeviceSupplementaryData>>(RemoteJsonDictionaryUri.ToString());
			}
			catch (System.Exception e)
			{
				// A failed download is logged and leaves the dictionary null, so every lookup
				// returns null.
				Log.Error("Ble", "Unable to download supplementary data dictionary for BLE devices: {0}", e);
			}
			finally
			{
				isDownloading = false;
			}
		}
	}
}
