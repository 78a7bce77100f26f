/*
 * Read-only flags and an optional subscription type that callers check before spoofing user data.
 */
using static fenreVio.Api.DataObjects.User;

namespace Shire.Core.Services.Api
{
    public interface IFenrevioApiInjectionService
    {
        bool ShouldSpoofUser { get; }
        SubscriptionTypes? GetSpoofedSubscriptionType { get; }
        bool ShouldSpoofIsVelleNiaUser { get; }
    }
}
