using Android.App;
using Android.Content.PM;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Android.Views.Onboarding
{
    /// <summary>
    /// The onboarding's payment page, which an onboarding page opens with NavigateToPayment (OnboardingWebViewModel).
    /// </summary>
    [Activity(Theme = "@style/LightNoActionBarTheme",
            ScreenOrientation = ScreenOrientation.Behind,
            ConfigurationChanges = NO_CONFIG_CHANGES)]
    public class OnboardingEmbeddedPaymentView : OnboardingWebView<OnboardingEmbeddedPaymentViewModel>
    {
    }
}
