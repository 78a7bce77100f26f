/*
 * Starts an update of the connected machine, or a recovery of a machine identified by its software
 * number.
 */
namespace Wolf.Core.Services
{
	public interface ILaunchUpdate
	{
		void UpdateConnectedMachine(bool attemptToRecover = false);
		void RecoverMachine(int softwareNumber, string pairKey = null);
	}
}
