using System;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Android.Views.Onboarding
{
    /// <summary>
    /// Base of the onboarding screens: the onboarding site's page shown full screen in the web view, talking to its
    /// view model through the web view's bridge.
    /// </summary>
    public abstract class BaseOnboardingView<TViewModel> : BaseFullScreenWebViewView<TViewModel>
        where TViewModel : BaseOnboardingViewModel, IDisposable
    {
    }

    /// <summary>
    /// Base of the onboarding screens that sign the user in (join, log in): their page hands the credentials to the
    /// view model through the bridge.
    /// </summary>
    public abstract class OnboardingAuthView<TViewModel> : BaseOnboardingView<TViewModel>
        where TViewModel : OnboardingAuthViewModel, IDisposable
    {
    }
}
