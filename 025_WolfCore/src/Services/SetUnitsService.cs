using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Services
{
    /// <summary>
    /// The club owner's units go to the club's local settings; a user's to the local settings and,
    /// when signed in, to the account.
    /// </summary>
    public class SetUnitsService : WebView.BaseWebViewBehaviorProvider, ISetUnitsService
    {
        public const string NativeMethodSetUnits = "SetUnits";
        private readonly ILocalSettings localSettings;
        private readonly IClubLocalSettings clubLocalSettings;
        private readonly IFenrevioApiService api;

        public SetUnitsService(ILocalSettings localSettings, IClubLocalSettings clubLocalSettings, IFenrevioApiService api)
        {
            this.localSettings = localSettings;
            this.clubLocalSettings = clubLocalSettings;
            this.api = api;
        }

        public override string BehaviorName => NativeMethodSetUnits;

        /// <summary>
        /// A page's SetUnits: its "is-metric" value (the key the pages read the user's units under).
        /// </summary>
        public override Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, WebView.IBehaviorContext context)
            => parameters.TryGetValue(WebView.WebViewUserInfoProvider.IsMetricKeyString, out var value) && bool.TryParse(value, out var isMetric)
                ? SetUnits(isMetric) : Task.CompletedTask;

        public async Task SetUnits(bool isMetric, bool isClubOwner = false)
        {
            if (isClubOwner)
            {
                clubLocalSettings.ClubDefaultIsMetric = isMetric;
                return;
            }

            localSettings.IsMetric = isMetric;
            if (!api.HasLoggedInUser)
                return;

            var user = await User.GetMe(api).ConfigureAwait(false);
            if (user == null || user.IsMetric == isMetric)
                return;
            user.IsMetric = isMetric;
            await user.UpdateSettings(api).ConfigureAwait(false);
        }
    }
}
