/*
 * Picks the launch screen by device kind: a strength mirror gets its own launch screen view model,
 * and anything else gets the standard one.
 */
using MvvmCross.Core.ViewModels;
using Shire.Core.ShireMvx;
using Shire.Core.ViewModelResolvers;
using Wolf.Core.ViewModels.LaunchScreen;

namespace Wolf.Core.ViewModelResolvers
{
    [ViewModelOverride(typeof(LaunchScreenViewModel))]
    public class LaunchScreenViewModelOverride : IViewModelOverride
    {
        private readonly IDeviceInformation deviceInformation;

        public LaunchScreenViewModelOverride(IDeviceInformation deviceInformation)
        {
            this.deviceInformation = deviceInformation;
        }

        public MvxViewModelRequest OverrideRequest(MvxViewModelRequest request)
        {
            if (deviceInformation.IsStrengthMirror)
            {
                request.ViewModelType = typeof(StrengthMirrorLaunchScreenViewModel);
            }
            else
            {
                // Set explicitly rather than left alone, so the result is one of these two types
                // whatever type the incoming request named.
                request.ViewModelType = typeof(LaunchScreenViewModel);
            }

            return request;
        }
    }
}
