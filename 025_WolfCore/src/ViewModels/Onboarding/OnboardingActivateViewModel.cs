/*
 * Waits for the web page to report a new user's email over the JavaScript bridge, then routes
 * onboarding depending on whether a console device is already known. BuildBridge exposes
 * SetNewUserEmail, whose handler pushes the email into a subject. OnViewShown subscribes to that
 * subject for one value, so emails arrive only after the view is shown. NavigateOnNewEmail drops
 * the subscription first and then either opens the pre-video page directly or goes through the BLE
 * scanning dialog. Dispose and the navigation path both use the same release method.
 */
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System;
using fenreVio.Api;
using Shire.Core.Services;
using Wolf.Core.Services;
using System.Collections.Generic;

namespace Wolf.Core.ViewModels.Onboarding
{
    
    public class OnboardingActivateViewModel : BaseOnboardingViewModel
    {
        #region Dependancy Injection
        IBleConsoleService bleConsoleService;
        #endregion
        #region Private Fields
        /// <summary>
        /// A plain Subject does not replay values, so an email pushed before OnViewShown subscribes
        /// never reaches NavigateOnNewEmail.
        /// </summary>
        private readonly Subject<string> whenNewEmailReceived = new Subject<string>();
        /// <summary>
        /// Holds the subscription made in OnViewShown. ReleaseNewEmailSubscriber nulls it, so the
        /// navigation path and Dispose can both release it.
        /// </summary>
        private IDisposable newEmailSubscriber;
        #endregion
        #region Private Constants
        static public string PageActivateEmail = "activate-email";
        #endregion
        #region Properties
        /// <summary>
        /// The page name is sent as the "page" query parameter on the shared onboarding base URL.
        /// </summary>
        public static string WebViewUrl => BaseUrl + "?page=" + PageActivateEmail;
        protected override string Url => WebViewUrl;

        #endregion

        public OnboardingActivateViewModel(ILocalSettings localSettings, 
                IFeatureFlagManager featureFlagManager, 
                IFenrevioApiService apiService,
                IBleConsoleService bleConsoleService) : base(localSettings, featureFlagManager, apiService)
        {
            this.bleConsoleService = bleConsoleService;
        }

        public override void BuildBridge(IJavascriptBridge bridge)
        {
            base.BuildBridge(bridge);
            // The page must pass a dictionary with an "email" key. Without that key, the indexer
            // in HandleNewUserEmail throws KeyNotFoundException.
            Bridge.Expose("SetNewUserEmail", new Action<IDictionary<string, string>>(HandleNewUserEmail));
        }

        public override System.Threading.Tasks.Task OnViewShown()
        {
            // Take(1) lets only the first email after showing trigger navigation. Each OnViewShown
            // call assigns a new subscription to the field.
            newEmailSubscriber = whenNewEmailReceived.Take(1).Subscribe(NavigateOnNewEmail);
            return base.OnViewShown();
        }

        private void HandleNewUserEmail(IDictionary<string, string> parameters)
        {
            whenNewEmailReceived.OnNext(parameters["email"]);
        }

        private void NavigateOnNewEmail(string email)
        {
            // Releasing before navigating means that a second email pushed during navigation has
            // no subscriber.
            ReleaseNewEmailSubscriber();
             // With no current console device, the user goes through the scanning dialog;
             // otherwise the flow goes straight to the pre-video page.
             if (bleConsoleService.CurrentDevice == null)
            {
                // The arguments are positional: false, true, a callback that opens the pre-video
                // page, null, and a callback that opens the firmware update page. Both callbacks
                // pass the email with IsActivationFlow set to true.
                ShowBleScanningDialog(false, true, () =>
                {
                    ShowViewModel<OnboardingPreVideoViewModel>(new BaseOnboardingViewModel.NavObject
                    {
                        Email = email,
                        IsActivationFlow = true,
                    });
                }, null, () =>
                {
                     ShowViewModel<Wolf.Core.ViewModels.Onboarding.FirmwareUpdate.OnboardingFirmwareUpdateViewModel>(new BaseOnboardingViewModel.NavObject
                    {
                        Email = email,
                        IsActivationFlow = true,
                    });
                });
            }
            else
            {
                ShowViewModel<OnboardingPreVideoViewModel>(new BaseOnboardingViewModel.NavObject
                {
                    Email = email,
                    IsActivationFlow = true,
                });
            }
        }

        public override void Dispose()
        {
            ReleaseNewEmailSubscriber();
            base.Dispose();
        }

        /// <summary>
        /// The null-conditional dispose followed by nulling makes repeated calls harmless.
        /// </summary>
        private void ReleaseNewEmailSubscriber()
        {
            newEmailSubscriber?.Dispose();
            newEmailSubscriber = null;
        }
   }
}
