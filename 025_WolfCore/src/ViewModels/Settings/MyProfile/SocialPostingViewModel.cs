/*
 * Backs the social posting screen with three link states, one per network, each starting as false.
 * Each open-link command only calls SwitchValue on its own BooleanCycle; these methods make no
 * network call or sign-in.
 */
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using Wolf.Core.Services;
using Wolf.Core.Util;


namespace Wolf.Core.ViewModels.Settings.MyProfile
{
    public class SocialPostingViewModel : BaseViewModel
    {
        /// <summary>
        /// The fields are readonly, so the view binds to the same three objects for the screen's
        /// lifetime, and only their values change.
        /// </summary>
        public readonly BooleanCycle IsFacebookLinked = new BooleanCycle(false);
        public readonly BooleanCycle IsTwitterLinked = new BooleanCycle(false);
        public readonly BooleanCycle IsGoogleLinked = new BooleanCycle(false);

        public ICommand OpenFacebookLink
        {
            get
            {
                return new MvxCommand(DoOpenFacebookLink);
            }
        }

        public ICommand OpenTwitterLink
        {
            get
            {
                return new MvxCommand(DoOpenTwitterLink);
            }
        }

        public ICommand OpenGoogleLink
        {
            get
            {
                return new MvxCommand(DoOpenGoogleLink);
            }
        }

        public SocialPostingViewModel(ILocalSettings localSettings) : base(localSettings)
        {

        }

        private void DoOpenFacebookLink()
        {
            // Each command changes only its own field, so the three states stay independent.
            IsFacebookLinked.SwitchValue();
        }

        private void DoOpenTwitterLink()
        {
            IsTwitterLinked.SwitchValue();
        }
        private void DoOpenGoogleLink()
        {
            IsGoogleLinked.SwitchValue();
        }
    }
}
