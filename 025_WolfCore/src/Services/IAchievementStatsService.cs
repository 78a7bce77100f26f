/*
 * Declares achievement stats that are fetched and stored by workout id, or cleared.
 */
using System.Threading.Tasks;

namespace Wolf.Core.Services
{
    public interface IAchievementStatsService
    {
        AchievementStats AchievementStats { get; set; }
        Task FetchAndStoreAchievementStats(string workoutId);
        void ClearAchievementStats();
    }
}
