/*
 * Exposes version strings, a software number and network addresses; GetVersions returns no value,
 * so any result can only be read from the properties.
 */
using System.Threading.Tasks;

namespace Shire.Core.Eru
{
	public interface IVersionInfo
	{
		string EruVersion { get; }
		string WolfVersion { get; }
		string LauncherVersion { get; }

		string BrainboardVersion { get; }

		int SoftwareNumber { get; }

		string SystemVersion { get; }

		string IpAddress { get; }

		string MacAddress { get; }

		Task GetVersions();
	}
}
