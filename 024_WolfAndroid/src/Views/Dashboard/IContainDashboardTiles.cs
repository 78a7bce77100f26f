/*
 * Single-method contract that takes a sequence of DashboardTileModel items to initialize tiles.
 */
using System.Collections.Generic;
using Wolf.Core.ViewModels.Dashboard;

namespace Wolf.Android.Views.Dashboard
{
    public interface IContainDashboardTiles
    {
        void InitializeTiles(IEnumerable<DashboardTileModel> tiles);
    }
}
