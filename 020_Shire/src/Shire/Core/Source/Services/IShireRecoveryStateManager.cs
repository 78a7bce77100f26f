/*
 * Builds workout recovery info asynchronously from the current console, API service, feature flags
 * and unit setting. It can also clear that info asynchronously and prepare for shutdown.
 */
using Shire.Core.FitPro.Console;
using Shire.Core.Services;
using fenreVio.Api;
using System.Threading.Tasks;

namespace Shire.Core.Source.Services
{
    public interface IShireRecoveryStateManager
    {
        Task<WorkoutRecoveryInfo> GetRecoveryInfo(FenreVioProConsole currentConsole,
            IFenrevioApiService api,
            IFeatureFlagManager featureFlagManager,
            bool isMetric);

        Task ClearRecoveryInfo();
        void PrepareToShutdown();
    }
}
