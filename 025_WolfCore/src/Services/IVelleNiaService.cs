/*
 * Declares checks for navigating to an upgrade path, optionally per mock type, and for Athenaeum
 * access.
 */
using Pelrenia.Core.Connection;

namespace Wolf.Core.Services
{
    public interface IVelleNiaService
    {
        bool ShouldNavigateToUpgradePath();
        bool ShouldNavigateToUpgradePath(MockType mockType);
        bool AllowAccessToAthenaeum();
    }
}
