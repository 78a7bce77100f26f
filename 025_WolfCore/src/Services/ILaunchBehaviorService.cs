/*
 * Declares per-flag tracking of launch behaviors. Setting a flag defaults to occurred, and all
 * flags can be reset.
 */
namespace Wolf.Core.Services
{
    public interface ILaunchBehaviorService
    {
        bool HasLaunchBehaviorOccurred(LaunchBehaviorFlag launchBehavior);
        void SetLaunchBehaviorOccurred(LaunchBehaviorFlag launchBehavior, bool hasOccurred = true);
        void ResetAllLaunchBehaviors();
    }
}
