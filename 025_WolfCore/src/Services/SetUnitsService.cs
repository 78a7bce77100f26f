using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.DataObjects;

namespace Wolf.Core.Services
{
    /// <summary>
    /// The club owner's units go to the club's local settings; a user's to the local settings and,
    /// when signed in, to the account.
    /// </summary>
    public class SetUnitsService : ISetUnitsService
    {
        private readonly ILocalSettings localSettings;
        private readonly IClubLocalSettings clubLocalSettings;
        private readonly IFenrevioApiService api;

        public SetUnitsService(ILocalSettings localSettings, IClubLocalSettings clubLocalSettings, IFenrevioApiService api)
        {
            this.localSettings = localSettings;
            this.clubLocalSettings = clubLocalSettings;
            this.api = api;
        }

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
            await user.Update(api).ConfigureAwait(false);
        }
    }
}
