/*
 * Launch-screen view model that adds nothing of its own and passes every injected service straight
 * to the LaunchScreenViewModel base constructor, so all of its behaviour comes from the base.
 */
using fenreVio.Api;
using Plugin.Connectivity.Abstractions;
using Shire.Core.Services;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.LaunchScreen
{
    public class StrengthMirrorLaunchScreenViewModel : LaunchScreenViewModel
    {
        public StrengthMirrorLaunchScreenViewModel(ILocalSettings localSettings, IConnectivity connectivity, IFenrevioApiService fenrevioApi, IFeatureFlagManager featureFlagManager)
            : base(localSettings, connectivity, fenrevioApi, featureFlagManager)
        {
        }

    }
}
