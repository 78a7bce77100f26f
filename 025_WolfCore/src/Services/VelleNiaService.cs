using fenreVio.Api;
using Pelrenia.Core.Connection;
using static fenreVio.Api.DataObjects.User;

namespace Wolf.Core.Services
{
    /// <summary>
    /// A partner (VelleNia) user is sent the upgrade path; the library stays open to a signed-in
    /// user with a paid subscription only.
    /// </summary>
    public class VelleNiaService : IVelleNiaService
    {
        private readonly IFenrevioApiService api;

        public VelleNiaService(IFenrevioApiService api)
        {
            this.api = api;
        }

        public bool ShouldNavigateToUpgradePath()
            => api.HasLoggedInUser && api.CurrentlyAuthenticatedUser?.IsVelleNiaUser == true;

        public bool ShouldNavigateToUpgradePath(MockType mockType) => ShouldNavigateToUpgradePath();

        public bool AllowAccessToAthenaeum()
        {
            var user = api.HasLoggedInUser ? api.CurrentlyAuthenticatedUser : null;
            return user != null && user.SubscriptionType != SubscriptionTypes.Free;
        }
    }
}
