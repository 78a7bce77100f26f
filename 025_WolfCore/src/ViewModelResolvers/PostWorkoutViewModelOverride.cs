/*
 * Decides which screen replaces the log screen, using connectivity, login state, device type,
 * feature flags and string navigation parameters. The checks run in order and the first match
 * wins: offline or logged out, then phones without the pre/post webview flag, then requests with
 * none of the post-workout markers, then post-workout with a failed upload, and finally the
 * post-workout webview flag. Small helpers read the parameters and treat missing or unparseable
 * values as false. Any exception is logged with the parameters as JSON, and the request is
 * returned as it stands.
 */
using System.Collections.Generic;
using MvvmCross.Core.ViewModels;
using Newtonsoft.Json;
using Plugin.Connectivity.Abstractions;
using fenreVio.Api;
using fenreVio.Logger;
using Shire.Core.ShireMvx;
using Shire.Core.ViewModelResolvers;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.LogScreen;
using Wolf.Core.ViewModels.PostWorkout;
using Shire.Core.Services;

namespace Wolf.Core.ViewModelResolvers
{
    [ViewModelOverride(typeof(LogScreenViewModel))]
    public class PostWorkoutViewModelOverride : IViewModelOverride
    {
        private const string LogTag = "ViewModelOverride";
        private readonly IFeatureFlagManager featureFlagManager;
        private readonly IDeviceInformation deviceInfo;
        private readonly IConnectivity connectivityService;
        private readonly IFenrevioApiService fenrevioApi;
        /// <summary>
        /// Read from the flag manager on every access rather than cached, so both offline branches
        /// see the flag's current value.
        /// </summary>
        private bool useOfflinePostWorkout => featureFlagManager.IsFeatureEnabled(FeatureFlags.WolfUseOfflinePostworkoutWebview);

        public PostWorkoutViewModelOverride(IFeatureFlagManager featureFlagManager,
                                            IDeviceInformation deviceInfo,
                                            IConnectivity connectivityService,
                                            IFenrevioApiService fenrevioApi)
        {
            this.featureFlagManager = featureFlagManager;
            this.deviceInfo = deviceInfo;
            this.connectivityService = connectivityService;
            this.fenrevioApi = fenrevioApi;
        }

        public MvxViewModelRequest OverrideRequest(MvxViewModelRequest request)
        {
            try
            {
                // If we are unreachable or logged out from Wolf, we should default to the live log screen
                if (!connectivityService.IsConnected || fenrevioApi?.HasLoggedInUser == false)
                {
                    Log.Trace(LogTag, "Network is unreachable or user is logged out.");

                    if (useOfflinePostWorkout)
                    {
                        Log.Trace(LogTag, "Defaulting to OfflinePostWorkoutWebviewViewModel...");
                        request.ViewModelType = typeof(OfflinePostWorkoutWebviewViewModel);
                    }
                    else
                    {
                        Log.Trace(LogTag, "Defaulting to NoWifiLogScreenViewModel...");
                        request.ViewModelType = typeof(NoWifiLogScreenViewModel);
                    }

                    return request;
                }

                Log.Trace(LogTag, "Attempting to show the workout log screen.");

                // Tablets always pass this gate. A phone passes only when the pre/post webview
                // flag is on; otherwise the log screen is kept.
                if (!featureFlagManager.IsFeatureEnabled(FeatureFlags.WolfUsePrePostWebviewPhone) && !deviceInfo.IsTablet)
                {
                    Log.Trace(LogTag, "Showing webview log screen...");
                    return request;
                }

                var isFromWolf = IsWolf(request);
                var isPostWorkout = IsPostWorkout(request);
                var isWorkoutCategory = IsWorkoutCategory(request);
                var isSuccessfulUpload = IsSuccessfulUpload(request);

                // Example: LogCategory "workout" with no PostWorkout or FromWolf entries makes
                // this false, so the method continues.
                bool shouldShowStandardLogScreen = !isPostWorkout && !isWorkoutCategory && !isFromWolf;

                if (shouldShowStandardLogScreen)
                {
                    Log.Trace(LogTag, "Showing webview log screen...");
                    return request;
                }

                // Example: PostWorkout "True" with no UploadResult entry counts as a failed
                // upload, so the offline modal is shown. FromWolf or the workout category alone
                // never makes this true.
                var shouldShowOfflineModal = !isSuccessfulUpload && isPostWorkout;

                if (shouldShowOfflineModal)
                {
                    if (useOfflinePostWorkout)
                    {
                        Log.Trace(LogTag, "Showing OfflinePostWorkoutWebviewViewModel because upload was not successful");
                        request.ViewModelType = typeof(OfflinePostWorkoutWebviewViewModel);
                    }
                    else
                    {
                        Log.Trace(LogTag, "Defaulting to NoWifiLogScreenViewModel...");
                        request.ViewModelType = typeof(NoWifiLogScreenViewModel);
                    }
                    return request;
                }

                // With this flag off, the request keeps LogScreenViewModel even after a successful
                // post-workout upload.
                var shouldShowPostWorkout = featureFlagManager.IsFeatureEnabled(FeatureFlags.WolfUsePostworkoutWebview);

                // If we are to show the LogScreenViewModel, then we are probably after a workout that we expected to upload was uploaded
                if (shouldShowPostWorkout)
                {
                    request.ViewModelType = typeof(PostWorkoutWebviewViewModel);
                }
            }
            catch (System.Exception e)
            {
                // A null ParameterValues makes the helpers throw and lands here, so the request is
                // returned with the type it had before they ran.
                Log.Error(LogTag, $"PostWorkoutViewModelOverride Unable to parse request navigation parameters - {SerializeNavParams(request.ParameterValues)}", e);
            }

            return request;
        }

        private bool IsPostWorkout(MvxViewModelRequest request)
        {
            return ParseBoolParameter(request, nameof(LogScreenViewModel.NavigationParameters.PostWorkout));
        }

        private bool IsWolf(MvxViewModelRequest request)
        {
            return ParseBoolParameter(request, nameof(LogScreenViewModel.NavigationParameters.FromWolf));
        }

        private bool IsWorkoutCategory(MvxViewModelRequest request)
        {
            // Exact, case-sensitive match. A missing key leaves logCategory null, which is not
            // "workout".
            request.ParameterValues.TryGetValue(nameof(LogScreenViewModel.NavigationParameters.LogCategory), out string logCategory);
            return logCategory == "workout";
        }

        private bool IsSuccessfulUpload(MvxViewModelRequest request)
        {
            request.ParameterValues.TryGetValue(nameof(LogScreenViewModel.NavigationParameters.UploadResult), out string uploadResult);
            // Compares against the enum member's name with ordinal, case-sensitive equality, so a
            // lowercase "success" does not count. A missing value gives false.
            return uploadResult?.Equals(Services.UploadWorkoutLogs.UploadResult.Success.ToString()) ?? false;
        }

        private bool ParseBoolParameter(MvxViewModelRequest request, string parameterKey)
        {
            request.ParameterValues.TryGetValue(parameterKey, out string parameterValue);
            // Case-insensitive, so "True" and "true" both parse. A missing key or any other text
            // leaves the result false.
            bool.TryParse(parameterValue, out bool parameterBoolValue);
            return parameterBoolValue;
        }

        private string SerializeNavParams(IDictionary<string, string> navParams)
        {
            try
            {
                // Failures return an empty string, so logging inside the catch block cannot throw
                // a second exception.
                return JsonConvert.SerializeObject(navParams, Formatting.Indented);
            }
            catch (System.Exception)
            {
                return string.Empty;
            }
        }
    }
}
