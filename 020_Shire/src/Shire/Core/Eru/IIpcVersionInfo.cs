/*
 * Exposes the version strings of the console's software parts, its software number and its network
 * addresses, with GetVersions to fetch them.
 */
using System.Threading.Tasks;

namespace Shire.Core.Eru
{
	public interface IIpcVersionInfo
	{
		Task GetVersions();
		string EruVersion { get; }
		string WolfVersion { get; }
		string LauncherVersion { get; }
		string BrainboardVersion { get; }
		int SoftwareNumber { get; }
		string SystemVersion { get; }
		string IpAddress { get; }
		string MacAddress { get; }
        string WebViewVersion { get; }
	}
}
