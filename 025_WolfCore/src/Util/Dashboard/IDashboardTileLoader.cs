/*
 * Declares async dashboard tile loading by unit system and force flag, plus synchronous
 * cancellation.
 */
namespace Wolf.Core.Util.Dashboard
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using ViewModels.Dashboard;

    public interface IDashboardTileLoader
    {
        Task<List<DashboardTileModel>> LoadTileData(bool isMetric, bool force);

        void CancelLoad();
    }
}
