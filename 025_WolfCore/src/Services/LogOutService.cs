/*
 * Logs the current user out, clears the web view caches on the main thread, and then either
 * switches to another user who is still authenticated or resets navigation to the launch screen.
 * LogOut can be called directly or through RunBehavior, which reads web view parameters into its
 * two flags. BehaviorName registers the class as the web view behavior named by
 * NativeMethodLogout. HardResetNavigation is the single place that builds the login navigation
 * bundle, flushes every web view holder and, if asked, clears the view stack down to the launch
 * screen.
 */
#region using

using fenreVio.Api;
using fenreVio.Api.DataObjects;
using fenreVio.Logger;
using MvvmCross.Core.Platform;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Platform.Core;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using Pelrenia.Core.Connection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Wolf.Core.Services.WebView;
using Wolf.Core.ViewModelResolvers;
using Wolf.Core.ViewModels.LaunchScreen;
using Wolf.Core.WebView;

#endregion

namespace Wolf.Core.Services
{
    public class LogOutService : Services.WebView.BaseWebViewBehaviorProvider, ILogOutService
    {
        /// <summary>
        /// BehaviorName returns this value, so web view calls using this name are routed to
        /// RunBehavior.
        /// </summary>
        public const string NativeMethodLogout = "Logout";
        /// <summary>
        /// Parameter keys read by RunBehavior; their values only take effect if bool.TryParse
        /// accepts them.
        /// </summary>
        public const string SkipNavigation = "SkipNavigation";
        public const string ShowLaunchScreen = "ShowLaunchScreen";

        private readonly IMvxViewDispatcher viewDispatcher;
        private readonly IMvxMainThreadDispatcher mainThreadDispatcher;
        private readonly IWebviewHolderFactory webviewHolderFactory;
        private readonly ILocalSettings localSettings;
        private readonly IFenrevioApiService api;
        private readonly IMembershipSettings membershipSettings;
        private readonly ICurrentConsoleService currentConsoleService;

        public LogOutService(IMvxViewDispatcher viewDispatcher,
                             IMvxMainThreadDispatcher mainThreadDispatcher,
                             IWebviewHolderFactory webviewHolderFactory,
                             ILocalSettings localSettings,
                             IFenrevioApiService api,
                             IMembershipSettings membershipSettings,
                             ICurrentConsoleService currentConsoleService)
        {
            this.viewDispatcher = viewDispatcher;
            this.mainThreadDispatcher = mainThreadDispatcher;
            this.webviewHolderFactory = webviewHolderFactory;
            this.localSettings = localSettings;
            this.api = api;
            this.membershipSettings = membershipSettings;
            this.currentConsoleService = currentConsoleService;
        }

        public async Task LogOut(bool skipNavigation = false, bool showLaunchScreen = true)
        {
            Log.Trace("Settings", "Clearing web cache started");
            // The cache work has to run on the main thread. The completion source lets LogOut wait
            // for it, so the logout goes on only after the caches are cleared and flushed.
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            mainThreadDispatcher.RequestMainThreadAction(() =>
            {
                webviewHolderFactory.WebviewHolderStore.ClearWebViewCache();
                webviewHolderFactory.WebviewHolderStore.FlushAll();
                tcs.SetResult(true);
            });
            await tcs.Task;
            Log.Trace("Settings", "Clearing web cache finished");

            // Membership settings are reset before the API logout, whatever happens afterwards.
            membershipSettings.Reset();
            // The flag passed to Logout is true when the console is a built-in club or when the
            // API already reports no logged-in user.
            await api.Logout(currentConsoleService.IsBuiltinClub || !api.HasLoggedInUser);

            // Maybe another logged in user is still around. 
            // We still want to navigate to triathlon/dashboard, etc. if such a user exists
            try
            {
                // Prefers a premium account among the users still authenticated, and otherwise
                // falls back to one whose Premium compares equal to false.
                var premiumUser = api.AuthenticatedUsers
                                     .FirstOrDefault(u => u.Premium == true)
                               ?? api.AuthenticatedUsers.FirstOrDefault(u => u.Premium == false);

                if (premiumUser != null)
                {
                    // The session moves to that user first, so the personal training settings
                    // refreshed next are read for them. The refresh is skipped if no such service
                    // is registered.
                    await api.SwitchUser(premiumUser.Id);
                    // the account's PT settings (SmartAdjust, ActivePulse), read for the user before, synced as the logins do
                    if (MvvmCross.Platform.Mvx.TryResolve(out IPersonalTrainingSettings personalTrainingSettings))
                        await personalTrainingSettings.RefreshUserSettings();

                    if (!skipNavigation)
                    {
                        // showWallOnBle is true only if the API still reports no logged-in user
                        // after the switch.
                        HardResetNavigation(!api.HasLoggedInUser, false, showLaunchScreen);
                    }

                    // Returning here skips the navigation reset below, so each LogOut call
                    // navigates at most once.
                    return;
                }
            }
            catch (Exception e)
            {
                // Any failure while switching or refreshing is only logged, and control falls
                // through to the ordinary reset below.
                Log.Warn("Navigation", "Logged out, falling back to logged in user failed.", e);
            }


            // Reached when no other authenticated user remains or when the switch failed.
            if (!skipNavigation)
            {
                HardResetNavigation(!api.HasLoggedInUser, false, showLaunchScreen);
            }
        }

        public void HardResetNavigation(bool showWallOnBle = false, bool forceLoggedInUserToDashboard = false, bool showLaunchScreen = true)
        {
            Log.Trace("Navigation", $"Hard resetting navigation - show BLE wall {showWallOnBle}");

            // The NavObject is flattened into simple properties so MvxBundle can carry it to the
            // launch screen view model.
            var bundle = new MvxBundle(new LoginViewModelOverride.NavObject()
            {
                ShouldBleShowWall = showWallOnBle,
                ForceLoggedInUserToDashboard = forceLoggedInUserToDashboard
            }.ToSimplePropertyDictionary());

            // The flush also runs when showLaunchScreen is false, so callers can reset web view
            // state without navigating.
            webviewHolderFactory.WebviewHolderStore.FlushAll();

            if (showLaunchScreen)
            {
                // The request uses ClearStackToRequested as its presentation parameters and hands
                // the login bundle to LaunchScreenViewModel.
                var request = new MvxViewModelRequest<LaunchScreenViewModel>(bundle, Shire.Core.ShireMvx.ShireViewParams.ClearStackToRequested(), null);

                viewDispatcher.ShowViewModel(request);
            }
        }

        public override string BehaviorName => NativeMethodLogout;

        /// <summary>
        /// The defaults match LogOut's own, and a missing or unparsable value keeps its default.
        /// For example {"SkipNavigation":"True","ShowLaunchScreen":"x"} gives skipNavigation true
        /// and showLaunchScreen true. behaviorName and context are ignored.
        /// </summary>
        public override Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context)
        {
            var skipNavigation = false;
            var showLaunchScreen = true;

            if (parameters != null)
            {
                if (parameters.ContainsKey(SkipNavigation)
                    && bool.TryParse(parameters[SkipNavigation], out var skipNavResult))
                {
                    skipNavigation = skipNavResult;
                }

                if (parameters.ContainsKey(ShowLaunchScreen)
                    && bool.TryParse(parameters[ShowLaunchScreen], out var showLaunchScreenResult))
                {
                    showLaunchScreen = showLaunchScreenResult;
                }
            }

            return LogOut(skipNavigation, showLaunchScreen);
        }
    }
}
