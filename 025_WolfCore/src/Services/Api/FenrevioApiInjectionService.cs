/*
 * Reads spoofing switches from the developer settings for the API layer. A user is spoofed when a
 * subscription type is set or the VelleNia flag is on.
 */
using fenreVio.Api;
using static fenreVio.Api.DataObjects.User;
using Shire.Core.Util.Hardware;
using Plugin.DeviceInfo;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using MvvmCross.Platform;

namespace Wolf.Core.Services.Api
{
    public class FenrevioApiInjectionService : Shire.Core.Services.Api.IFenrevioApiInjectionService
    {
        ILocalSettings localSettings;
        readonly IDeveloperSettings developerSettings;

        public FenrevioApiInjectionService(ILocalSettings localSettings, IDeveloperSettings developerSettings)
        {
            this.localSettings = localSettings;
            this.developerSettings = developerSettings;
        }

        public bool ShouldSpoofUser => GetSpoofedSubscriptionType != null || ShouldSpoofIsVelleNiaUser;
        /// <summary>
        /// Null when developerSettings is null, so ShouldSpoofUser then depends only on the flag
        /// below, which falls back to false.
        /// </summary>
        public SubscriptionTypes? GetSpoofedSubscriptionType => developerSettings?.SpoofSubscriptionType; 
        public bool ShouldSpoofIsVelleNiaUser => developerSettings?.SpoofIsVelleNiaUser ?? false; 
    }
}
