/*
 * Base for the main settings screen: it holds three lists of setting cells, routes cell taps to
 * navigation methods, and exposes an environment label whenever the API environment is not
 * production. Navigations that should block repeated taps set isNavigating, which OnViewShown
 * clears when the screen is shown again. Subclasses supply the equipment list and the club owner
 * flag, and must call BuildSettingsCollection or InitializeSecretEquipmentApi before
 * DoOpenEquipmentInfo is used, since that method calls the gesture object created there.
 */
using System;
using System.Threading.Tasks;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Shire.Core.Services;
using Wolf.Core.ViewModels.Dialogs;
using Wolf.Core.ViewModels.Settings.Languages;
using Wolf.Core.ViewModels.Settings.Maintenance;
using Wolf.Core.ViewModels.Settings.Wifi;
using Wolf.Core.ViewModels.Settings.EquipmentInfo;
using Wolf.Core.ViewModels.Settings.EquipmentSettings;
using Wolf.Core.ViewModels.Settings.SecretSettings;
using Wolf.Core.ViewModels.Settings.LockPinSettings;
using fenreVio.Api;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.CodeDom.Compiler;
using System.Windows.Input;

namespace Wolf.Core.ViewModels.Settings
{
    public abstract class PrimarySettingsViewModel : BaseViewModel
    {
        public readonly INCList<SettingsCollectionCellModel> AccountList = new NCList<SettingsCollectionCellModel>();
        public readonly INCList<SettingsCollectionCellModel> EquipmentList = new NCList<SettingsCollectionCellModel>();
        public readonly INCList<SettingsCollectionCellModel> AboutList = new NCList<SettingsCollectionCellModel>();

        /// <summary>
        /// Created by InitializeSecretEquipmentApi and null until then.
        /// </summary>
        protected IMultiClickSecretGesture secretEquipmentApi;
        /// <summary>
        /// Set before navigations that should ignore further equipment-info taps; reset each time
        /// the view is shown.
        /// </summary>
        protected bool isNavigating;

        protected readonly IFenrevioApiService fenrevioApi;

        protected abstract bool FromClubOwnerSettings { get; }

        protected abstract IList<SettingsCollectionCellModel> BuildEquipmentList();

        /// <summary>
        /// string.Equals is an ordinal, case-sensitive comparison, so only a name of exactly "Prod"
        /// hides the label; "prod" would show it.
        /// </summary>
        public bool ShouldShowEnvironmentLabel => !fenrevioApi.Environment.Name.Equals("Prod");

        public string EnvironmentString => "Environment: " + fenrevioApi.Environment.Name;

        /// <summary>
        /// A new command is built on each read.
        /// </summary>
        protected ICommand LockPinFeatureAction => new MvxCommand<bool>(HandleLockPinFeatureAction);

        private IMvxMessenger messenger;

        /// <summary>
        /// Resolved from the container on first use and cached in the field.
        /// </summary>
        protected IMvxMessenger Messenger => messenger ?? (messenger = Mvx.Resolve<IMvxMessenger>());

        protected PrimarySettingsViewModel(ILocalSettings localSettings,
                                           IFenrevioApiService fenrevioApi,
                                           ICurrentConsoleService currentConsoleService) : base(localSettings)
        {
            try
            {
                this.fenrevioApi = fenrevioApi;
            }
            finally
            {
                // In finally, so change handlers are registered even if the assignment above
                // throws.
                RegisterChangeHandlers();
            }
        }

        public override async Task OnViewShown()
        {
            await base.OnViewShown();

            // Cleared after the base handling, so equipment-info taps are passed on again once
            // this screen is back on display.
            isNavigating = false;
        }

        protected virtual void BuildSettingsCollection()
        {
            InitializeSecretEquipmentApi();
        }

        protected void EquipmentAction()
        {
            isNavigating = true;
            // The flag travels as a navigation parameter named fromClubOwnerSettings.
            ShowViewModel<EquipmentInfoViewModel>(new { fromClubOwnerSettings = FromClubOwnerSettings });
        }

        protected void SecretSettingsAction()
        {
            isNavigating = true;
            ShowViewModel<SecretSettingsViewModel>();
        }

        protected void InitializeSecretEquipmentApi()
        {
            // Passes EquipmentAction, SecretSettingsAction and 10 to the gesture; which action a
            // given tap triggers is decided inside MultiClickSecretGesture.
            secretEquipmentApi = new MultiClickSecretGesture(EquipmentAction, SecretSettingsAction, 10);
        }

        protected void DoOpenWifi() => ShowViewModel<SettingsWifiViewModel>();

        protected void DoOpenEquipmentInfo()
        {
            // Taps are ignored while isNavigating is true; OnViewShown clears it.
            if (!isNavigating)
                secretEquipmentApi.Update();
        }

        protected void DoOpenEquipmentSettings() => ShowViewModel<EquipmentSettingsViewModel>(new { fromClubOwnerSettings = FromClubOwnerSettings });

        protected void DoOpenMaintenance() => ShowViewModel<MaintenanceViewModel>();

        private void HandleLockPinFeatureAction(bool isLockPinConfigured)
        {
            // A null fenrevioApi counts as logged out.
            var isUserLoggedIn = fenrevioApi?.CurrentlyAuthenticatedUser != null;
            // When not logged in, a toast is published and login is shown whatever
            // isLockPinConfigured says.
            if (!isUserLoggedIn)
            {
                CreateAndPublishToastMessage("Must be logged in to set Lock Pin");
                ShowLoginViewModel();
            }
            else if (isLockPinConfigured)
            {
                // Only this branch sets isNavigating; the dialog branch leaves it unchanged.
                isNavigating = true;
                ShowViewModel<LockPinSettingsViewModel>();
            }
            else
            {
                ShowDialogViewModel<LockPinDialogViewModel>();
            }
        }

        protected void DoOpenLanguageSettings() => ShowViewModel<SettingsLanguagesViewModel>();

        private void CreateAndPublishToastMessage(string text)
        {
            var toastMessage = new ToastMessage(this, text);
            // Sent through the messenger, so any subscriber to ToastMessage can display it.
            Messenger.Publish(toastMessage);
        }
    }
}
