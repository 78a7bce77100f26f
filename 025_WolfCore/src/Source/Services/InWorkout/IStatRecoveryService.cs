/*
 * Keeps workout stats recoverable: InitializeWorkout starts from stats and an id, RecoverStats
 * reads them back by guid, and recovery files can be deleted singly or all together.
 */
using System.Threading;
using System.Threading.Tasks;
using Shire.Core.Services;

namespace Wolf.Core.Source.Services.InWorkout {

    public interface IStatRecoveryService {
        Task InitializeWorkout(ConsoleStateStats consoleStateStats, string workoutId);
        void CloseGracefully();
        Task DeleteWorkoutRecoveryFile(string id);
        Task DeleteAllWorkoutRecoveryFiles();
        Task<ConsoleStateStats> RecoverStats(string guid, CancellationToken token = default);
    }
}
