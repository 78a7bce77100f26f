using Android.App;
using Android.Content.PM;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Android.Views.Onboarding
{
    /// <summary>
    /// The web onboarding on a built-in console: OnboardingWebViewModelOverride's choice there for the web onboarding and
    /// the log-in.
    /// </summary>
    [Activity(Theme = "@style/LightNoActionBarTheme",
            ScreenOrientation = ScreenOrientation.Behind,
            ConfigurationChanges = NO_CONFIG_CHANGES)]
    public class EmbeddedOnboardingWebView : OnboardingWebView<EmbeddedOnboardingWebViewModel>
    {
    }
}
