/*
 * Backs the privacy settings screen, which has two server-held toggles: automatic workout sharing
 * and private profile. OnViewShown loads both from the API. SaveUser, tied to both through
 * DependsOn, writes them back together. initData stops the load from being saved, and userLoaded
 * blocks a save until a load has succeeded. The click commands only flip the bound values, and
 * FailedSettingsUpdate reports whether the last save attempt failed.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core.PropertyDependency.Attributes;
using Wolf.Core.Services;
using fenreVio.Api;
using fenreVio.Logger;
using DataObjects = fenreVio.Api.DataObjects;
using Log = fenreVio.Logger.Log;

namespace Wolf.Core.ViewModels.Settings.MyProfile
{
    public class PrivacyAndSharingViewModel : BaseViewModel
    {

        private readonly IFenrevioApiService fenrevioApi;

        /// <summary>
        /// This is true only while UpdateViewModelWithUser fills the toggles, so the writes it
        /// makes are not sent back as edits.
        /// </summary>
        private bool initData;

        /// <summary>
        /// True once the server values have been shown, so a save never sends defaults over them.
        /// </summary>
        private bool userLoaded;
        public ICommand OpenSocialPostingScreen
        {
            get
            {
                return new MvxCommand(DoOpenSocialPostingScreen);
            }
        }
        public ICommand AutoShareWorkoutsClicked
        {
            get
            {
                return new MvxCommand(DoAutoShareWorkoutsClicked);
            }
        }
        public ICommand PrivateAccountClicked
        {
            get
            {
                return new MvxCommand(DoPrivateAccountClicked);

            }
        }
        public readonly INC<bool> AutoShareWorkouts = new NC<bool>();
        public readonly INC<bool> PrivateAccount = new NC<bool>();
        public readonly INC<bool> FailedSettingsUpdate = new NC<bool>();

        /// <summary>
        /// True while the user's settings load: the switches wait for them.
        /// </summary>
        public readonly INC<bool> IsInitiating = new NC<bool>();

        public PrivacyAndSharingViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi) : base(localSettings)
        {
            this.fenrevioApi = fenrevioApi;
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();
            RegisterForStartButton();
            // The settings are reloaded on every showing, after RegisterForStartButton.
            await UpdateViewModelWithUser();
        }

        private async Task UpdateViewModelWithUser()
        {
            initData = true;
            // This is raised together with initData and cleared with it in the finally block,
            // whether the load succeeds, finds no user or fails.
            IsInitiating.Value = true;
            try
            {
                DataObjects.User userMe = await DataObjects.User.GetMe(fenrevioApi);
                if (userMe == null)
                {
                    return;
                }

                // Missing server values show as off.
                AutoShareWorkouts.Value = userMe.Settings.ShareAutomatically ?? false;
                PrivateAccount.Value = userMe.Settings.PrivateProfile ?? false;
                // The flag is set only once both toggles hold server values; a null user or a
                // failed fetch leaves it unchanged.
                userLoaded = true;
            }
            catch (Exception ex)
            {
                Log.Error("Settings", ex.Message);
            }
            finally
            {
                initData = false;
                IsInitiating.Value = false;
            }
        }
        [DependsOn(nameof(AutoShareWorkouts), nameof(PrivateAccount))]
        private async Task SaveUser()
        {
            if (initData)
            {
                return;
            }

            // Without loaded server values, the other toggle would be sent as its default.
            if (!userLoaded)
            {
                FailedSettingsUpdate.Value = true;
                return;
            }

            try
            {
                // The user is fetched again and both toggles are written onto it, so one save
                // always sends both values.
                DataObjects.User userMe = await DataObjects.User.GetMe(fenrevioApi);
                if (userMe == null)
                {
                    // A null user ends the save silently and leaves FailedSettingsUpdate as it
                    // was.
                    return;
                }

                userMe.Settings.ShareAutomatically = AutoShareWorkouts.Value;
                userMe.Settings.PrivateProfile = PrivateAccount.Value;

                await userMe.UpdateSettings(fenrevioApi);
                // The failure flag is cleared only when UpdateSettings completes without throwing.
                FailedSettingsUpdate.Value = false;
            }
            catch (Exception ex)
            {
                Log.Error("Settings", ex.Message);
                // Stays true until a later save succeeds.
                FailedSettingsUpdate.Value = true;
            }
        }
        private void DoOpenSocialPostingScreen()
        {
            ShowViewModel<SocialPostingViewModel>();
        }

        private void DoAutoShareWorkoutsClicked()
        {
            // Flipping the value is all the command does; any save follows from SaveUser's
            // dependency on this field.
            AutoShareWorkouts.Value = !AutoShareWorkouts.Value;
        }

        private void DoPrivateAccountClicked()
        {
            PrivateAccount.Value = !PrivateAccount.Value;
        }

    }
}
