using System.Threading.Tasks;
using fenreVio.Api;
using Plugin.Connectivity.Abstractions;
using Shire.Core.Services.Update;
using Wolf.Core;
using Wolf.Core.Analytics;
using Wolf.Core.Services;

namespace Wolf.Android.Services
{
    /// <summary>
    /// The update check of a built-in console, whose updates the console's system (Eru, see LaunchEruUpdateService)
    /// installs: the console app's version first, then the brainboard's firmware.
    /// </summary>
    public class CheckUpdateEruService : CheckUpdateServiceBase
    {
        public CheckUpdateEruService(IFenrevioApiService fenrevioApi, ILocalSettings settings, IWolfAnalytics reporter, IConnectivity connectivity) : base(fenrevioApi, settings, reporter, connectivity) { }

        protected override async Task<CheckUpdateState> CheckUpdateStatesNeeded()
        {
            var appState = await GetConsoleAppUpdateState();
            return appState == CheckUpdateState.Off ? await GetBrainboardUpdateState() : appState;
        }
    }
}
