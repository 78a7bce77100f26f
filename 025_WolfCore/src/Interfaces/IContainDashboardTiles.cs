/*
 * A view that receives the dashboard tile models it builds its tiles from.
 */
using System.Collections.Generic;
using Wolf.Core.ViewModels.Dashboard;

namespace Wolf.Core.Interfaces
{
    public interface IContainDashboardTiles
    {
        void InitializeTiles(IEnumerable<DashboardTileModel> tiles);
    }
}
