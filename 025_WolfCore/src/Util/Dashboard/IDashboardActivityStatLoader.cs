/*
 * Declares async user stat loading with a force flag, and cache clearing.
 */
namespace Wolf.Core.Util.Dashboard
{
    using System.Threading.Tasks;

    public interface IDashboardActivityStatLoader
    {
        Task<DashboardUserStats> LoadUserStats(bool isMetric, bool force);

        Task ClearUserStatCache();
    }
}
