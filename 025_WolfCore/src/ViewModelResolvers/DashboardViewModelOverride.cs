/*
 * Redirects a dashboard navigation request to a no-wifi screen when the dashboard can't be shown.
 * The reasons are no network, no feature flag manager in the Mvx container, or a blank dashboard
 * webview URL flag. The first failing check is stored as an ErrorCode in the request's parameters,
 * and the no-wifi screen is chosen by whether the device is built in. When every check passes, the
 * request is returned untouched.
 */
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Plugin.Connectivity.Abstractions;
using Shire.Core.ShireMvx;
using Shire.Core.Source.ErrorHandling;
using Shire.Core.ViewModelResolvers;
using Shire.Core.Services;
using Wolf.Core.ViewModels.Dashboard;
using Wolf.Core.ViewModels.Dashboard.NoWifi;
using fenreVio.Logger;
using System.Runtime.CompilerServices;

namespace Wolf.Core.ViewModelResolvers
{
    [ViewModelOverride(typeof(DashboardViewModel))]
    public class DashboardViewModelOverride : IViewModelOverride
    {
        private string LogTag => nameof(DashboardViewModelOverride);
        private readonly IConnectivity connectivity;
        private readonly IDeviceInformation deviceInformation;

        /// <summary>
        /// Evaluates to "ErrorCode", the parameter key that the error name is stored under.
        /// </summary>
        public const string ErrorCodeKey = nameof(ErrorCode);
        /// <summary>
        /// A null connectivity service counts as disconnected, which routes to the no-wifi screen.
        /// </summary>
        private bool IsConnected => connectivity?.IsConnected ?? false;

        public DashboardViewModelOverride(IConnectivity connectivity, IDeviceInformation deviceInformation)
        {
            this.connectivity = connectivity;
            this.deviceInformation = deviceInformation;
        }

        public MvxViewModelRequest OverrideRequest(MvxViewModelRequest request)
        {
            // Unknown stands for "no error", and only a failing check moves it off this value. For
            // example, a connected device with the URL flag set leaves it Unknown, and the request
            // passes through.
            var error = ErrorCode.Unknown;

            if (!IsConnected)
            {
                error = ErrorCode.ConnectivityCheckFailed;
            }
            else if (Mvx.TryResolve(out IFeatureFlagManager bvs))
            {
                if (string.IsNullOrWhiteSpace(bvs.GetString(FeatureFlags.WolfDashboardWebviewUrl)))
                {
                    error = ErrorCode.DashboardWebviewUrlMissing;
                }
            }
            else
            {
                error = ErrorCode.FailedToResolveService;
            }

            if (error != ErrorCode.Unknown)
            {
                Log.Trace(LogTag, $"Showing no wifi screen because of error: {error} - error");
                // Replaces the whole parameter dictionary, so any parameters the request already
                // carried are dropped and only the error entry remains.
                request.ParameterValues = new Dictionary<string, string> { { ErrorCodeKey, error.ToString() } };

                if (deviceInformation.IsBuiltIn)
                {
                    Log.Trace(LogTag, "Not connected. Showing EmbeddedNoWifiDashboardViewModel");
                    request.ViewModelType = typeof(EmbeddedNoWifiDashboardViewModel);
                }
                else
                {
                    Log.Trace(LogTag, "Not connected. Showing MobileNoWifiViewModel");
                    request.ViewModelType = typeof(MobileNoWifiViewModel);
                }
            }

            return request;
        }
    }
}
