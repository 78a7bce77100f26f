/*
 * Runs only the brainboard update check. The base class handles the console and connectivity
 * gating, and this override supplies the brainboard result.
 */
using Shire.Core.Services.Update;

namespace Wolf.Core.Services
{
    using System.Threading.Tasks;
    using fenreVio.Api;
    using Wolf.Core.Analytics;
    using Plugin.Connectivity.Abstractions;

    public class CheckUpdateBleService : CheckUpdateServiceBase
    {
        public CheckUpdateBleService(IFenrevioApiService fenrevioApi, ILocalSettings settings, IWolfAnalytics reporter, IConnectivity connectivity) : base(fenrevioApi, settings, reporter, connectivity) { }

        /// <summary>
        /// Console app updates are not checked by this variant.
        /// </summary>
        protected override async Task<CheckUpdateState> CheckUpdateStatesNeeded()
        {
            return await GetBrainboardUpdateState();
        }
    }
}
