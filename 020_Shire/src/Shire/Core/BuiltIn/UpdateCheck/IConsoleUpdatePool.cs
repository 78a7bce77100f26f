/*
 * Sends UpdateInfo; when left out, the OS version defaults to empty, the software number to -1,
 * and the test environment to off.
 */
using System.Threading.Tasks;

namespace Shire.Core.BuiltIn.UpdateCheck
{
	public interface IConsoleUpdatePool
	{
		Task Send(UpdateInfo updateInfo, string osVersion = "", int softwareNumber = -1, bool testEnvironment = false);
	}
}
