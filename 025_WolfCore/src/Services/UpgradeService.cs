/*
 * Handles the "upgrade" web view behavior. RunBehavior ignores the behavior name and parameters
 * and passes only the context to Upgrade. Upgrade chooses between a confirmation dialog, the
 * marketing view and the login view, depending on the context type, the login state and whether
 * the device is built in. All the work is synchronous, and a completed task is returned.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Shire.Core.ShireMvx;
using Wolf.Core.Resources;
using fenreVio.Api;
using Wolf.Core.Services.WebView;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.PreWorkout;

namespace Wolf.Core.Services
{
    public class UpgradeService : BaseWebViewBehaviorProvider, IUpgradeService
    {
        public const string NativeMethodUpgrade = "upgrade";
        public override string BehaviorName => NativeMethodUpgrade;

        private readonly IDeviceInformation deviceInformation;
        private readonly IFenrevioApiService fenrevioApi;

        public UpgradeService(IDeviceInformation deviceInformation, IFenrevioApiService fenrevioApi)
        {
            this.deviceInformation = deviceInformation;
            this.fenrevioApi = fenrevioApi;
        }

        public override Task RunBehavior(string behaviorName, IDictionary<string, string> parameters, IBehaviorContext context)
        {
            return Upgrade(context);
        }

        public Task Upgrade(IBehaviorContext context)
        {
            // A pre-workout web view always takes this branch, even with no logged-in user.
            if(context is PreWorkoutWebviewViewModel || fenrevioApi.HasLoggedInUser)
            {
                // Built-in devices and pre-workout web views get the membership dialog; a
                // logged-in user on any other device goes to marketing.
                if (deviceInformation.IsBuiltIn || context is PreWorkoutWebviewViewModel)
                {
                    context.ShowSimpleConfirmationDialog(AppStrings.fenrevio_subscription, AppStrings.membership_activation_message);
                }
                else
                {
                    // If the context is not a BaseWebViewViewModel, the web view name passed on is
                    // null.
                    context.ShowMarketingViewModel((context as BaseWebViewViewModel)?.WebviewName);
                }
            }
            else
            {
                // Reached only when no user is logged in and the context is not a pre-workout web
                // view; NavigatedFrom records the calling web view's name.
                context.ShowLoginViewModel(new OnboardingWebViewModel.NavObject() { NavigatedFrom = (context as BaseWebViewViewModel)?.WebviewName });
            }

            return Task.CompletedTask;
        }
    }
}
