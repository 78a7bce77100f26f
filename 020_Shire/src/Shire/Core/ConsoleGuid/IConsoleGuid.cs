/*
 * Async contract for making, checking for, storing and reading back a single console identifier
 * Guid.
 */
using System;
using System.Threading.Tasks;

namespace Shire.Core.ConsoleGuid
{
	public interface IConsoleGuid
	{
		Task<Guid> GenerateGuid();

		Task<bool> DoesGuidExist();

		Task SaveGuid(Guid guid);

		Task<Guid> LoadGuid();
	}
}
