/*
 * Replaces the login screen with an onboarding or club account selection screen, depending on the
 * device and console. The strength mirror check runs first, so a strength mirror gets the
 * onboarding webview even when the console reports a built-in club. A built-in club gets account
 * selection, and anything else gets onboarding.
 */
using MvvmCross.Core.ViewModels;
using Shire.Core.ShireMvx;
using Shire.Core.ViewModelResolvers;
using Wolf.Core.ViewModels.Login;
using Wolf.Core.ViewModels.Onboarding;
using Wolf.Core.ViewModels.Prelogin;
using Shire.Core.Services;

namespace Wolf.Core.ViewModelResolvers
{
    [ViewModelOverride(typeof(LoginViewModel))]
    public class LoginViewModelOverride : IViewModelOverride
    {
        private readonly IDeviceInformation deviceInformation;
        private readonly ICurrentConsoleService currentConsoleService;
        /// <summary>
        /// Evaluates to "ShouldBleShowWall" and is tied to the NavObject property name, so renaming
        /// the property changes the key.
        /// </summary>
        public const string ShouldBleShowWallKey = nameof(NavObject.ShouldBleShowWall);
        public const string ShowLoginKey = "ShowLogin";

        public LoginViewModelOverride(IDeviceInformation deviceInformation, ICurrentConsoleService currentConsoleService)
        {
            this.deviceInformation = deviceInformation;
            this.currentConsoleService = currentConsoleService;
        }

        public MvxViewModelRequest OverrideRequest(MvxViewModelRequest request)
        {
            if (deviceInformation.IsStrengthMirror)
            {
                request.ViewModelType = typeof(OnboardingWebViewModel);
                return request;
            }
            else if (currentConsoleService.IsBuiltinClub)
            {
                request.ViewModelType = typeof(ClubUnitAccountSelectionViewModel);
                return request;
            }
            else
            {
                request.ViewModelType = typeof(OnboardingWebViewModel);
                return request;
            }
        }

        /// <summary>
        /// Parameter object derived from ShowViewModelParameters; its ShouldBleShowWall property
        /// name supplies the key constant above.
        /// </summary>
        public class NavObject : ShowViewModelParameters
        {
            public bool ShouldBleShowWall { get; set; }
            public bool ForceLoggedInUserToDashboard { get; set; }
        }
    }
}
