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

namespace Wolf.Core.ViewModels.Settings
{
    public class SettingsViewModel : BaseViewModel {
        private readonly IFenrevioApiService fenrevioApi;

        private MultiClickSecretGesture secretEquipmentApi;

        private bool isNavigating;

        public readonly INCList<SettingsCollectionCellModel> AccountList = new NCList<SettingsCollectionCellModel>();

        public readonly INCList<SettingsCollectionCellModel> EquipmentList = new NCList<SettingsCollectionCellModel>();

        public readonly INCList<SettingsCollectionCellModel> AboutList = new NCList<SettingsCollectionCellModel>();

        public SettingsViewModel(ILocalSettings localSettings, IFenrevioApiService fenrevioApi) : base(localSettings)
        {
            this.fenrevioApi = fenrevioApi;
            BuildSettingsCollections();
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            RegisterForStartButton();

            // Cleared on each return to this screen, so the equipment info row responds to taps
            // again.
            this.isNavigating = false;
        }

        private void BuildSettingsCollections()
        {
            var hasLoggedIn = this.fenrevioApi.HasLoggedInUser;

            var account = new List<SettingsCollectionCellModel>();
            Action secretClick = () =>
            {
                // Set before navigating so that further taps on the equipment info row are ignored
                // until the screen is shown again.
                this.isNavigating = true;
                ShowViewModel<EquipmentInfoViewModel>();
            };
            Action secretDoubleClick = () =>
            {
                this.isNavigating = true;
                ShowViewModel<SecretSettingsViewModel>();
            };
            // Equipment info opens only through this gesture, which receives both navigation
            // actions and the number 10.
            this.secretEquipmentApi = new MultiClickSecretGesture(secretClick, secretDoubleClick, 10);
            // Profile and account management rows are added only when a user is logged in when the
            // view model is built; logging in later does not add them.
            if (hasLoggedIn)
            {
                account.Add(new SettingsCollectionCellModel(AppStrings.settings_my_profile, "icn_user_line", new MvxCommand(DoOpenMyProfile), true));
                account.Add(new SettingsCollectionCellModel(AppStrings.settings_manage_accounts, "icn_user_add_line", new MvxCommand(DoOpenManageAccounts), true));
            }
            account.Add(new SettingsCollectionCellModel(AppStrings.settings_in_workout, "icn_exercise_line", new MvxCommand(DoOpenInWorkout)));
            this.AccountList.Value = account;

            var equipment = new List<SettingsCollectionCellModel> {
                new SettingsCollectionCellModel(AppStrings.settings_equipment_info, "icn_info_circle_line", new MvxCommand(DoOpenEquipmentInfo), true),
                new SettingsCollectionCellModel(AppStrings.settings_maintenance, "icn_maintenance_line", new MvxCommand(DoOpenMaintenance), true)
            };
            // Equipment settings and Wi-Fi rows appear only on built-in consoles.
            if (this.localSettings.IsBuiltIn)
            {
                equipment.Add(new SettingsCollectionCellModel(AppStrings.settings_equipment_settings, "icn_equipment_settings", new MvxCommand(DoOpenEquipmentSettings)));
                equipment.Add(new SettingsCollectionCellModel(AppStrings.settings_wi_fi, "icn_wifi_line", new MvxCommand(DoOpenWifi)));
            }

            this.EquipmentList.Value = equipment;
            var about = new List<SettingsCollectionCellModel> {
                new SettingsCollectionCellModel(AppStrings.settings_legal, "icn_locked_line", new MvxCommand(DoOpenLegal), true)
            };
            this.AboutList.Value = about;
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
            ShowViewModel<InWorkout.SettingsInWorkoutViewModel>();
        }

        private void DoOpenWifi()
        {
            ShowViewModel<SettingsWifiViewModel>();
        }

        private void DoOpenEquipmentInfo()
        {
            // While a navigation is in flight, taps are dropped instead of being counted by the
            // gesture.
            if (!this.isNavigating)
            {
                this.secretEquipmentApi.Update();
            }
        }

        private void DoOpenEquipmentSettings()
        {
            ShowViewModel<EquipmentSettingsViewModel>();
        }

        private void DoOpenMaintenance()
        {
            ShowViewModel<MaintenanceViewModel>();
        }

        private void DoOpenLegal()
        {
            ShowViewModel<LegalListViewModel>();
        }

        /// <summary>
        /// No row is bound to this command in the lists built here.
        /// </summary>
        private void DoOpenFeedback()
        {
            ShowViewModel<FeedbackViewModel>();
        }

        public bool ShouldShowEnvironmentLabel
        {
            // Any environment whose name is not exactly "Prod" (case-sensitive) shows the label.
            get { return !(this.fenrevioApi.Environment.Name.Equals("Prod")); }
        }

        public string EnvironmentLabelText
        {
            get { return $"Environment: {this.fenrevioApi.Environment.Name}"; }
        }
    }
}
