/*
 * Builds the maintenance settings screen: firmware update, incline calibration, app data reset and
 * equipment recovery, plus network diagnostics and clearing RDM assets on tablets. SetupView sets
 * fixed titles, then binds each SettingsItem's content, colour, clickability, visibility and click
 * to MaintenanceViewModel through one binding set that is applied at the end. Phones and tablets
 * get different layouts, and the rows only tablets have are looked up only when IsTablet is true.
 * The toolbar back button closes the view model.
 */
using Android.Views;
using Android.Widget;
using Wolf.Core.ViewModels.Settings.Maintenance;
using Wolf.Core.Resources;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Controls;
using MvvmCross.Binding.BindingContext;
using Wolf.Core.Converters;
using Android.App;
using Android.Content.PM;

namespace Wolf.Android.Views.Settings.Maintenance
{
    /// <summary>
    /// The activity handles the listed configuration changes itself instead of being recreated, so
    /// rotating or toggling the keyboard keeps the existing bindings. Behind makes it use the
    /// orientation of the activity beneath it.
    /// </summary>
    [Activity(Theme = "@style/SettingsTheme.Light", ScreenOrientation = ScreenOrientation.Behind, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard | ConfigChanges.UiMode)]
    public class MaintenanceView : BaseActivity<MaintenanceViewModel>
    {
        /// <summary>
        /// IsTablet picks the layout here and also decides which rows SetupView looks up, so both
        /// must agree on the rows each layout contains.
        /// </summary>
        protected override int LayoutResId => IsTablet ? Resource.Layout.view_settings_maintenance : Resource.Layout.view_settings_maintenance_phone;

        protected override void SetupView()
        {
            base.SetupView();

            Toolbar.TitleText = AppStrings.settings_maintenance;

            var progressBar = FindViewById<View>(Resource.Id.update_progress_bar);
            var updateButton = FindViewById<SettingsItem>(Resource.Id.update_button);
            updateButton.Title = AppStrings.settings_equipment_update_firmware;

            var set = this.CreateBindingSet<MaintenanceView, MaintenanceViewModel>();
            // The row text follows UpdateStatus, while clickability and secondary colour both
            // follow IsUpdateButtonClickable, so the colour comes from the same flag that enables
            // the row.
            set.Bind(updateButton).For(x => x.Content).To(vm => vm.UpdateStatus).WithConversion(new UpdateStatusToStringValueConverter());
            set.Bind(updateButton).For(x => x.Clickable).To(vm => vm.IsUpdateButtonClickable);
            set.Bind(updateButton).For(x => x.SecondaryColor).To(vm => vm.IsUpdateButtonClickable).WithConversion(new UpdateStatusToColorValueConverter(ThemeService));
            set.Bind(updateButton).For(updateButton.ClickEvent()).To(vm => vm.StartUpdate);
            // The progress indicator's visibility is driven by IsBusy, not by the update status.
            set.Bind(progressBar).For(v => v.Visibility).To(vm => vm.IsBusy).WithConversion(new VisibilityGoneValueConverter(false));

            var calibrateButton = FindViewById<SettingsItem>(Resource.Id.calibrate_button);
            calibrateButton.Title = AppStrings.settings_calibrate_incline;
            // CanCalibrate drives both the clickability and the visibility of this row, and
            // SelectCalibration runs on click.
            set.Bind(calibrateButton).For(x => x.Clickable).To(vm => vm.CanCalibrate);
            set.Bind(calibrateButton).For(calibrateButton.ClickEvent()).To(vm => vm.SelectCalibration);
            set.Bind(calibrateButton).For(x => x.Visibility).To(vm => vm.CanCalibrate).WithConversion(new VisibilityGoneValueConverter(false));

            if (IsTablet)
            {
                var networkDiagnosticsButton = FindViewById<SettingsItem>(Resource.Id.networkDiagnosticsBtn);
                networkDiagnosticsButton.Title = AppStrings.settings_network_diagnostics_title;
                set.Bind(networkDiagnosticsButton).For(x => x.Clickable).To(vm => vm.CanRunDiagnostics);
                set.Bind(networkDiagnosticsButton).For(networkDiagnosticsButton.ClickEvent()).To(vm => vm.SelectNetworkDiagnostics);
                set.Bind(networkDiagnosticsButton).For(x => x.Visibility).To(vm => vm.CanRunDiagnostics).WithConversion(new VisibilityGoneValueConverter(false));
            }

            var resetButton = FindViewById<SettingsItem>(Resource.Id.reset_button);
            // Reset has no bound state: it is set clickable once and always wired to
            // SelectResetData.
            resetButton.Clickable = true;
            resetButton.Title = AppStrings.reset_app_data_title;
            set.Bind(resetButton).For(resetButton.ClickEvent()).To(vm => vm.SelectResetData);

            if (IsTablet)
            {
                var clearRdmConfigButton = FindViewById<SettingsItem>(Resource.Id.rdm_button);
                clearRdmConfigButton.Clickable = true;
                clearRdmConfigButton.Title = AppStrings.clear_rdm_assets;
                // Visibility and clickability come from separate flags here,
                // IsClearRdmAssetsVisible and IsClearRdmAssetsClickable, so the row can be shown
                // while not clickable. The primary colour follows the clickable flag.
                set.Bind(clearRdmConfigButton).For(x => x.Visibility).To(vm => vm.IsClearRdmAssetsVisible).WithConversion(new VisibilityGoneValueConverter(false));
                set.Bind(clearRdmConfigButton).For(clearRdmConfigButton.ClickEvent()).To(vm => vm.SelectDeleteRdmAssets);
                set.Bind(clearRdmConfigButton).For(x => x.PrimaryColor).To(vm => vm.IsClearRdmAssetsClickable).WithConversion(new RdmAssetStatusToColorValueConverter(ThemeService));
                set.Bind(clearRdmConfigButton).For(x => x.Clickable).To(vm => vm.IsClearRdmAssetsClickable);
            }

            var scanButton = FindViewById<SettingsItem>(Resource.Id.scanBtn);
            scanButton.Title = AppStrings.recover_equipment;
            // ReadyToScanForMachine picks between the search and searching strings for the row
            // text and also sets its secondary colour. ShowScanBtn alone controls whether the row
            // appears.
            set.Bind(scanButton).For(x => x.Content).To(vm => vm.ReadyToScanForMachine).WithConversion(new Shire.Core.Converters.BoolToStringConverter(AppStrings.search, AppStrings.searching));
            set.Bind(scanButton).For(x => x.SecondaryColor).To(vm => vm.ReadyToScanForMachine).WithConversion(new UpdateStatusToColorValueConverter(ThemeService));
            set.Bind(scanButton).For(x => x.Visibility).To(vm => vm.ShowScanBtn).WithConversion(new VisibilityGoneValueConverter(false));
            set.Bind(scanButton).For(scanButton.ClickEvent()).To(vm => vm.ScanForRecoverableMachine);
            
            set.Bind(Toolbar.BackButtonView).For(Toolbar.BackButtonView.ClickEvent()).To(m => m.CloseViewModel);

            set.Apply();
        }
    }
}
