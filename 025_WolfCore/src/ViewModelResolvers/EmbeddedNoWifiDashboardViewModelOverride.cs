/*
 * Keeps the embedded no-wifi dashboard for built-in devices only and sends every other device to
 * the mobile no-wifi screen instead.
 */
using MvvmCross.Core.ViewModels;
using Shire.Core.ShireMvx;
using Shire.Core.ViewModelResolvers;
using Wolf.Core.ViewModels.Dashboard.NoWifi;
using fenreVio.Logger;
using System.Runtime.CompilerServices;

namespace Wolf.Core.ViewModelResolvers
{
    [ViewModelOverride(typeof(EmbeddedNoWifiDashboardViewModel))]
    public class EmbeddedNoWifiDashboardViewModelOverride : IViewModelOverride
    {
        private readonly IDeviceInformation deviceInformation;

        public EmbeddedNoWifiDashboardViewModelOverride(IDeviceInformation deviceInformation)
        {
            this.deviceInformation = deviceInformation;
        }

        public MvxViewModelRequest OverrideRequest(MvxViewModelRequest request)
        {
            // Only the target type changes. The parameter values are left as they are, so an
            // ErrorCode entry already in the request reaches the mobile screen too.
            if (!deviceInformation.IsBuiltIn)
            {
                Log.Trace(nameof(EmbeddedNoWifiDashboardViewModelOverride), "Not embedded. Showing MobileNoWifiViewModel");
                request.ViewModelType = typeof(MobileNoWifiViewModel);
            }
            else
            {
                Log.Trace(nameof(EmbeddedNoWifiDashboardViewModelOverride), "Not overriding, continuing on to show EmbeddedNoWifiDashboardViewModelOverride");
            }

            return request;
        }
    }
}
