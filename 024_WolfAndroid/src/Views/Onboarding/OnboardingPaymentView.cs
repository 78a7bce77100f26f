using Android.App;
using Android.Graphics;
using Android.OS;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Android.Views.Onboarding
{
    /// <summary>
    /// The plan-selection page the wall's call to action opens: the page's MakePayment goes to the view model's store
    /// purchase.
    /// </summary>
    [Activity(Theme = "@style/LightNoActionBarTheme", ConfigurationChanges = THEME_CONFIG_CHANGES)]
    public class OnboardingPaymentView : BaseOnboardingView<OnboardingPaymentViewModel>
    {
        protected override StatusTextColorOptions StatusTextColor => StatusTextColorOptions.White;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            MainLayout.SetFitsSystemWindows(true);
            MainLayout.SetBackgroundColor(Color.Black);
        }
    }
}
