/*
 * Gathers version and network details from VersionInfoGetter into settable properties. Every
 * string property starts as "Unknown".
 */
using System.Threading.Tasks;
using Shire.Core.Eru;
using Wolf.Android.Ipc.Methods;

namespace Wolf.Android.Util
{
    public class VersionInfo : IVersionInfo
    {
		public int SoftwareNumber { get; set; }

		/// <summary>
		/// Any failure, including one from the getter, is swallowed, leaving the earlier values
		/// (the "Unknown" strings and SoftwareNumber 0 at first) in place.
		/// </summary>
		public async Task GetVersions()
		{
			try
			{
				var info = await new VersionInfoGetter().GetInfo();
				this.EruVersion = info.EruVersion;
				this.WolfVersion = info.WolfVersion;
				this.LauncherVersion = info.LauncherVersion;
				this.BrainboardVersion = info.BrainboardVersion;
				this.SoftwareNumber = info.SoftwareNumber;
				this.SystemVersion = info.SystemVersion;
				this.IpAddress = info.IpAddress;
				this.MacAddress = info.MacAddress;
			}
			catch (System.Exception)
			{

			}
		}

		public string EruVersion { get; set; } = "Unknown";
		public string WolfVersion { get; set; } = "Unknown";
		public string LauncherVersion { get; set; } = "Unknown";
		public string BrainboardVersion { get; set; } = "Unknown";
		public string SystemVersion { get; set; } = "Unknown";
		public string IpAddress { get; set; } = "Unknown";
		public string MacAddress { get; set; } = "Unknown";
	}
}
