/*
 * Declares a demo mode contract. Entering and exiting are asynchronous, while resuming and
 * force-exiting are synchronous, and it adds asset deletion and a hook for a completed demo
 * workout.
 */
using System.Threading.Tasks;

namespace Wolf.Core.DemoMode
{
    public interface IDemoModeService
    {
        string Id { get; }
        bool IsInDemoMode { get; }
        bool RequiresDownload { get; }
        bool CanEnterDemoMode();
        Task EnterDemoModeAsync();
        void ResumeDemoMode();
        Task ExitDemoModeAsync();
        void ForceExitDemoMode();
        bool CanDeleteAssets();
        void DeleteAllAssets();
        void DemoWorkoutCompleted();
    }
}
