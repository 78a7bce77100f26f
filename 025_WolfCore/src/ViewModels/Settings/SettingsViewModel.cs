/*
 * Builds the main settings menu. The constructor calls BuildSettingsCollection, which first lets
 * the base class build its lists and then replaces the account, equipment and about lists with
 * rows for this menu. Each row's command opens another settings screen through ShowViewModel.
 * Which rows appear depends on the sign-in state and the built-in setting read at build time.
 * CurrentSettingsState reports whether the menu acts as a club's support menu or as the ordinary
 * user settings.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using fenreVio.Api;
using fenreVio.Api.Support;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using Shire.Core;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.Settings.EquipmentInfo;
using Wolf.Core.ViewModels.Settings.EquipmentSettings;
using Wolf.Core.ViewModels.Settings.Feedback;
using Wolf.Core.ViewModels.Settings.InWorkout;
using Wolf.Core.ViewModels.Settings.Legal;
using Wolf.Core.ViewModels.Settings.Maintenance;
using Wolf.Core.ViewModels.Settings.ManageAccounts;
using Wolf.Core.ViewModels.Settings.MyProfile;
using Wolf.Core.ViewModels.Settings.SecretSettings;
using Wolf.Core.ViewModels.Settings.Wifi;
using Shire.Core.Services;

namespace Wolf.Core.ViewModels.Settings
{
    public class SettingsViewModel : PrimarySettingsViewModel {
        /// <summary>
        /// What the settings menu is for: a club's built-in console shows it as the support menu (no account
        /// heading; the club owner's settings behind the gesture), any other console as the user's settings.
        /// </summary>
        public enum SettingsState
        {
            Standard,
            Support
        }

        /// <summary>
        /// Support when the current console is a built-in club, otherwise Standard.
        /// </summary>
        public SettingsState CurrentSettingsState => IsBuiltInClub ? SettingsState.Support : SettingsState.Standard;

        /// <summary>
        /// The null-conditional and == true make this false when the service is missing or the flag
        /// is not true.
        /// </summary>
        public bool IsBuiltInClub => currentConsoleService?.IsBuiltinClub == true;

        /// <summary>
        /// Builds a new command on each read that opens the club owner settings screen.
        /// </summary>
        public IMvxCommand OpenClubOwnerSettings => new MvxCommand(() => ShowViewModel<ClubOwner.ClubOwnerSettingsViewModel>());

        protected override bool FromClubOwnerSettings => false;

        public SettingsViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi, ICurrentConsoleService currentConsoleService) : base(localSettings, fenrevioApi, currentConsoleService)
        {
            BuildSettingsCollection();
        }

        /// <summary>
        /// Runs the base handling first, then registers for the start button and clears
        /// isNavigating each time the view is shown.
        /// </summary>
        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            RegisterForStartButton();

            this.isNavigating = false;
        }

        /// <summary>
        /// Runs the base build first, then sets AccountList, EquipmentList and AboutList. The login
        /// state is read once here, so the account rows reflect the state at build time.
        /// </summary>
        protected override void BuildSettingsCollection()
        {
            base.BuildSettingsCollection();
            var hasLoggedIn = this.fenrevioApi.HasLoggedInUser;

            var account = new List<SettingsCollectionCellModel>();
            // Profile, account management and lock PIN rows appear only for a signed-in user;
            // languages and in-workout rows are always added.
            if (hasLoggedIn)
            {
                account.Add(new SettingsCollectionCellModel(AppStrings.settings_my_profile, "icn_user_line", new MvxCommand(DoOpenMyProfile), true));
                account.Add(new SettingsCollectionCellModel(AppStrings.settings_manage_accounts, "icn_user_add_line", new MvxCommand(DoOpenManageAccounts), true));
                // the base's lock PIN action: its settings when a PIN is set, else the dialog that sets one
                account.Add(new SettingsCollectionCellModel(AppStrings.settings_lock_pin, "icn_locked_line",
                    new MvxCommand(() => LockPinFeatureAction.Execute(MvvmCross.Platform.Mvx.Resolve<Services.LockPin.ILockPinService>().IsLockPinNumberConfigured)), true));
            }
            account.Add(new SettingsCollectionCellModel(AppStrings.settings_languages, "icn_globe_line", new MvxCommand(DoOpenLanguageSettings), true));
            // Last row of the account list, so it is the only one without a separator line.
            account.Add(new SettingsCollectionCellModel(AppStrings.settings_in_workout, "icn_exercise_line", new MvxCommand(DoOpenInWorkout)));
            this.AccountList.Value = account;

            this.EquipmentList.Value = BuildEquipmentList();
            var about = new List<SettingsCollectionCellModel> {
                new SettingsCollectionCellModel(AppStrings.settings_legal, "icn_locked_line", new MvxCommand(DoOpenLegal), true)
            };
            this.AboutList.Value = about;
        }

        /// <summary>
        /// Equipment info and maintenance rows always appear with separators. Equipment settings
        /// and Wi-Fi are added only when localSettings.IsBuiltIn is true, and neither of those two
        /// rows has a separator.
        /// </summary>
        protected override IList<SettingsCollectionCellModel> BuildEquipmentList()
        {
            var equipment = new List<SettingsCollectionCellModel> {
                new SettingsCollectionCellModel(AppStrings.settings_equipment_info, "icn_info_circle_line", new MvxCommand(DoOpenEquipmentInfo), true),
                new SettingsCollectionCellModel(AppStrings.settings_maintenance, "icn_maintenance_line", new MvxCommand(DoOpenMaintenance), true)
            };
            if (this.localSettings.IsBuiltIn)
            {
                equipment.Add(new SettingsCollectionCellModel(AppStrings.settings_equipment_settings, "icn_equipment_settings", new MvxCommand(DoOpenEquipmentSettings)));
                equipment.Add(new SettingsCollectionCellModel(AppStrings.settings_wi_fi, "icn_wifi_line", new MvxCommand(DoOpenWifi)));
            }

            return equipment;
        }

        private void DoOpenMyProfile()
        {
            ShowViewModel<MyProfileViewModel>();
        }

        private void DoOpenManageAccounts()
        {
            ShowViewModel<ManageAccountsViewModel>();
        }

        private void DoOpenInWorkout()
        {
            // Opens the type in the InWorkout namespace, not the
            // Settings.SettingsInWorkoutViewModel declared alongside this class.
            ShowViewModel<InWorkout.SettingsInWorkoutViewModel>();
        }

        private void DoOpenLegal()
        {
            ShowViewModel<LegalListViewModel>();
        }

        private void DoOpenFeedback()
        {
            ShowViewModel<FeedbackViewModel>();
        }

        /// <summary>
        /// Passes through the base class's EnvironmentString for display.
        /// </summary>
        public string EnvironmentLabelText
        {
            get { return EnvironmentString; }
        }
    }
}
