/*
 * Splits the generic onboarding webview into a device-specific variant: built-in devices get the
 * embedded version and all others the BLE version. The request therefore never leaves here still
 * naming OnboardingWebViewModel.
 */
using MvvmCross.Core.ViewModels;
using Shire.Core.ShireMvx;
using Shire.Core.ViewModelResolvers;
using Wolf.Core.ViewModels.Onboarding;

namespace Wolf.Core.ViewModelResolvers
{
    [ViewModelOverride(typeof(OnboardingWebViewModel))]
    public class OnboardingWebViewModelOverride : IViewModelOverride
    {
        private readonly IDeviceInformation deviceInformation;

        public OnboardingWebViewModelOverride(IDeviceInformation deviceInformation)
        {
            this.deviceInformation = deviceInformation;
        }

        public MvxViewModelRequest OverrideRequest(MvxViewModelRequest request)
        {
            if (deviceInformation.IsBuiltIn)
            {
                request.ViewModelType = typeof(EmbeddedOnboardingWebViewModel);
            }
            else
            {
                request.ViewModelType = typeof(BleOnboardingWebViewModel);
            }
            // Parameters and presentation values are not touched; only the type changes.
            return request;
        }
    }
}
