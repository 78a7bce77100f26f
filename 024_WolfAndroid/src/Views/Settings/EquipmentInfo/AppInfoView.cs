/*
 * Shows a read-only settings screen of app and device details: the app version, the OS release, an
 * optional ERU version, a brainboard version and the device's IPv4 address. SetupView fills the
 * fixed rows directly and binds the rest to the view model through one binding set, which is
 * applied at the end. CleanUp later disposes and clears the same row fields. The app version, OS
 * release and IP address are read once during setup, so they do not refresh while the screen stays
 * open.
 */
using System.Linq;
using Android;
using Android.App;
using Android.Content.PM;
using Android.Net.Wifi;
using Android.OS;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.Views;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Controls;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.EquipmentInfo;


namespace Wolf.Android.Views.Settings.EquipmentInfo
{
    [Activity(
        ScreenOrientation = ScreenOrientation.Behind,
        Theme = "@style/SettingsTheme.Light",
        ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
    public class AppInfoView : BaseActivity<AppInfoViewModel>
    {

        private BaseSettingsItem appVersion;
        private BaseSettingsItem firmwareVersion;
        private BaseSettingsItem brainboardVersion;
        private BaseSettingsItem ipAddress;
        private BaseSettingsItem eruVersion;


        /// <summary>
        /// Tablets and phones get different layouts. Each of them must contain the four row ids
        /// that SetupView looks up without a null check, because setting Title on a missing row
        /// throws.
        /// </summary>
        protected override int LayoutResId =>
            IsTablet ? Resource.Layout.settings_app_info_view : Resource.Layout.settings_app_info_view_phone;

        #region InitializeView
        protected override void SetupView()
        {
            base.SetupView();

            Toolbar.TitleText = AppStrings.settings_app_info;

            var set = this.CreateBindingSet<AppInfoView, AppInfoViewModel>();

            appVersion = FindViewById<BaseSettingsItem>(Resource.Id.app_version);
            firmwareVersion = FindViewById<BaseSettingsItem>(Resource.Id.firmware_version);
            brainboardVersion = FindViewById<BaseSettingsItem>(Resource.Id.brainboard_version);
            ipAddress = FindViewById<BaseSettingsItem>(Resource.Id.ip_address);

            var wifi = this.GetSystemService(WifiService) as WifiManager;

            appVersion.Title = AppStrings.settings_app_version;
            appVersion.Content = ViewModel.AppVersionService.FullAppVersion;

            // The ERU row is only looked up and shown on built-in units. On other units eruVersion
            // stays null, which CleanUp tolerates.
            if (ViewModel.IsBuiltIn)
            {
                eruVersion = FindViewById<BaseSettingsItem>(Resource.Id.eru_version);
                if (eruVersion != null)
                {
                    eruVersion.Title = AppStrings.settings_eru_version;
                    set.Bind(eruVersion).For(x => x.Content).To(vm => vm.EruVersion).OneWay();
                    eruVersion.Visibility = ViewStates.Visible;
                }
            }

            firmwareVersion.Title = AppStrings.settings_firmware_version;
            // The OS release and its incremental build number are joined by a single space.
            firmwareVersion.Content = $"{Build.VERSION.Release} {Build.VERSION.Incremental}";

            set.Bind(brainboardVersion).For(x => x.Title).To(vm => vm.BrainboardVersion.Title)
                .OneWay();
            set.Bind(brainboardVersion).For(x => x.Content).To(vm => vm.BrainboardVersion.Value)
                .OneWay();
            // This row's visibility follows IsStrengthMirror through the converter and is not set
            // directly here.
            set.Bind(brainboardVersion).For(x => x.Visibility).To(vm => vm.IsStrengthMirror)
                .WithConversion(new VisibilityGoneValueConverter(true))
                .OneWay();

            ipAddress.Title = AppStrings.settings_ip_address;
            ipAddress.Content = GetIp();

            set.Bind(Toolbar.BackButtonView).For(MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView))
                .To(vm => vm.CloseViewModel);

            set.Bind(this).For("Message").To(vm => vm.ErrorMessage).OneWay();

            // None of the bindings declared above becomes active until Apply runs.
            set.Apply();
        }

        #endregion

        protected override void CleanUp()
        {
            base.CleanUp();
            // Each row is disposed and its field cleared. The null-conditional calls matter
            // because eruVersion is only assigned on built-in units.
            appVersion?.Dispose();
            appVersion = null;
            firmwareVersion?.Dispose();
            firmwareVersion = null;
            brainboardVersion?.Dispose();
            brainboardVersion = null;
            ipAddress?.Dispose();
            ipAddress = null;
            eruVersion?.Dispose();
            eruVersion = null;

        }

        /// <summary>
        /// Scans Ethernet and Wi-Fi interfaces in enumeration order, flattens their unicast
        /// addresses and returns the first IPv4 address as text. Interfaces with only IPv6
        /// addresses contribute nothing, and if no address matches, the localized not-available
        /// string is shown.
        /// </summary>
        private string GetIp()
        {
            return System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces()?.
                Where(x => x?.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Ethernet
                           || x?.NetworkInterfaceType == System.Net.NetworkInformation.NetworkInterfaceType.Wireless80211)?.
                SelectMany(x => x.GetIPProperties()?.UnicastAddresses)?.FirstOrDefault(x => x?.Address?.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)?.Address?.ToString() ?? AppStrings.not_available;
        }
    }
}
