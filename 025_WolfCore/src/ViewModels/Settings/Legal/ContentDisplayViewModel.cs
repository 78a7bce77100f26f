/*
 * Backs one screen that shows a single legal or music text, chosen by DisplayType, and lets the
 * user branch to the other legal screens. The type arrives in a NavObject through Init. The
 * subscription and medical disclaimer commands open a fresh instance of this same view model with
 * a new NavObject, so each tap stacks another screen on top.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Services;

namespace Wolf.Core.ViewModels.Settings.Legal
{
    public class ContentDisplayViewModel : BaseViewModel
    {
        public enum DisplayType
        {
            LegalMedicalDisclaimer,
            SubscriptionTerms,
            Music,
            /// <summary>
            /// MedicalDisclaimer is an alias for LegalMedicalDisclaimer, so both are value zero.
            /// Zero is also what WhatToDisplay holds if Init never runs.
            /// </summary>
            MedicalDisclaimer = LegalMedicalDisclaimer
        };

        public DisplayType WhatToDisplay { get; set; }

        public ICommand OpenSubscriptionTermsScreen
        {
            get
            {
                return new MvxCommand(DoOpenSubscriptionTermsScreen);
            }
        }

        public ICommand OpenTermsofUseScreen
        {
            get
            {
                return new MvxCommand(DoOpenTermsofUseScreen);
            }
        }

        public ICommand OpenPrivacyPolicyScreen
        {
            get
            {
                return new MvxCommand(DoOpenPrivacyPolicyScreen);
            }
        }

        public ICommand OpenMedicalDisclaimerScreen
        {
            get
            {
                return new MvxCommand(DoOpenMedicalDisclaimerScreen);
            }
        }

        public readonly bool IsBuiltIn;

        public ContentDisplayViewModel(ILocalSettings localSettings) : base(localSettings)
        {
            // The setting is copied once here, so a later change to it does not reach this
            // instance.
            IsBuiltIn = localSettings.IsBuiltIn;
        }

        public void Init(NavObject navObject)
        {
            // Init reads navObject.DisplayType directly, so a null NavObject throws here.
            WhatToDisplay = navObject.DisplayType;
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            RegisterForStartButton();
        }

        private void DoOpenSubscriptionTermsScreen()
        {
            NavObject nav = new NavObject() { DisplayType = DisplayType.SubscriptionTerms };
            this.ShowViewModel<ContentDisplayViewModel>(nav);
        }

        private void DoOpenTermsofUseScreen()
        {
            ShowViewModel<TermsOfUseViewModel>();
        }

        private void DoOpenPrivacyPolicyScreen()
        {
            ShowViewModel<PrivacyPolicyViewModel>();
        }

        private void DoOpenMedicalDisclaimerScreen()
        {
            NavObject nav = new NavObject() { DisplayType = DisplayType.LegalMedicalDisclaimer };
            this.ShowViewModel<ContentDisplayViewModel>(nav);
        }

        public class NavObject
        {
            public DisplayType DisplayType { get; set; }
        }
    }
}
