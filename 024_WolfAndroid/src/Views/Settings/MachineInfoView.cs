/*
 * Shows the machine information settings screen: identity details, performance limits, usage
 * totals and the current error, all bound read-only from a MachineInfoViewModel. SetupView looks
 * up each row after base.SetupView() returns, binds titles, values and visibility through one
 * binding set, and applies that set once. OnResume and OnPause attach and detach a click handler
 * on the console GUID row, which opens another app after repeated taps. CleanUp detaches that
 * handler and disposes every stored row before handing off to the base class.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Core;
using Shire.Android;
using Shire.Android.Converters;
using Shire.Android.Controls;
using Shire.Core.BuiltIn.UpdateCheck;
using Wolf.Android.Controls;
using Wolf.Android.Converters;
using Wolf.Core.Resources;
using Wolf.Core.Interfaces;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Settings.EquipmentInfo;

namespace Wolf.Android.Views.Settings
{
    /// <summary>
    /// Because these configuration changes are listed, Android does not recreate the activity on
    /// rotation, keyboard or UI mode changes, so SetupView and its bindings are not rerun. Behind
    /// makes the screen follow the orientation of the activity beneath it.
    /// </summary>
    [Activity(Theme = "@style/SettingsTheme.Light", ScreenOrientation = ScreenOrientation.Behind,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize
                                                         | ConfigChanges.KeyboardHidden | ConfigChanges.Keyboard
                                                         | ConfigChanges.UiMode)]
    public class MachineInfoView : BaseActivity<MachineInfoViewModel>
    {
        /// <summary>
        /// Section headers are SettingsItem, while the rows under them are BaseSettingsItem.
        /// </summary>
        SettingsItem aboutHeader;

        // About
        BaseSettingsItem machineType;
        /// <summary>
        /// Assigned only in the tablet branch of SetupView; on other layouts it stays null until
        /// CleanUp.
        /// </summary>
        BaseSettingsItem attachedMachineType;
        BaseSettingsItem builtInType;
        BaseSettingsItem partNumber;
        BaseSettingsItem attachedPartNumber;
        BaseSettingsItem version;
        BaseSettingsItem brainboardSerialNumber;
        /// <summary>
        /// consoleGuid and macAddress are looked up only in the tablet branch, which is why
        /// OnResume, OnPause and CleanUp null-check consoleGuid.
        /// </summary>
        BaseSettingsItem consoleGuid;
        BaseSettingsItem macAddress;

        // Max Performance
        SettingsItem maxPerformanceHeader;
        BaseSettingsItem maxResistance;
        BaseSettingsItem maxIncline;
        BaseSettingsItem minIncline;
        BaseSettingsItem maxMph;
        BaseSettingsItem maxKph;

        // Total Activity
        SettingsItem totalActivityHeader;
        BaseSettingsItem hoursOfUsage;
        BaseSettingsItem odometer;
        BaseSettingsItem numberOfWorkouts;

        // Converts
        VisibilityGoneValueConverter visibilityGoneValueConverter;

        // Other
        int uuidClickCounter;

        #region View

        /// <summary>
        /// The activity's IsTablet picks the layout, but SetupView branches on ViewModel.IsTablet,
        /// so both flags need to agree for the tablet-only rows to be found.
        /// </summary>
        protected override int LayoutResId => IsTablet ? Resource.Layout.view_machine_info_tablet : Resource.Layout.view_machine_info;

        protected override void SetupView()
        {
            // One shared instance, used only by the hoursOfUsage and numberOfWorkouts visibility
            // bindings; the other visibility bindings each create their own converter.
            visibilityGoneValueConverter = new VisibilityGoneValueConverter(false); // hide

            base.SetupView();

            Toolbar.TitleText = AppStrings.machine_information;

            // Every lookup comes after base.SetupView() has returned.
            aboutHeader = FindViewById<SettingsItem>(Resource.Id.aboutHeader);

            // About
            machineType = FindViewById<BaseSettingsItem>(Resource.Id.machineType);
            builtInType = FindViewById<BaseSettingsItem>(Resource.Id.builtInType);
            partNumber = FindViewById<BaseSettingsItem>(Resource.Id.partNumber);
            version = FindViewById<BaseSettingsItem>(Resource.Id.version);
            brainboardSerialNumber = FindViewById<BaseSettingsItem>(Resource.Id.brainboardSerialNumber);

            // Max Performance
            maxPerformanceHeader = FindViewById<SettingsItem>(Resource.Id.maxPerformanceHeader);
            maxResistance = FindViewById<BaseSettingsItem>(Resource.Id.maxResistance);
            maxIncline = FindViewById<BaseSettingsItem>(Resource.Id.maxIncline);
            minIncline = FindViewById<BaseSettingsItem>(Resource.Id.minIncline);
            maxMph = FindViewById<BaseSettingsItem>(Resource.Id.maxMph);
            maxKph = FindViewById<BaseSettingsItem>(Resource.Id.maxKph);

            // Total Activity
            totalActivityHeader = FindViewById<SettingsItem>(Resource.Id.totalActivityHeader);
            hoursOfUsage = FindViewById<BaseSettingsItem>(Resource.Id.hoursOfUsage);
            odometer = FindViewById<BaseSettingsItem>(Resource.Id.odometer);
            numberOfWorkouts = FindViewById<BaseSettingsItem>(Resource.Id.numberOfWorkouts);

            // Kept as locals rather than fields, so CleanUp does not dispose them.
            var errorHeader = FindViewById<SettingsItem>(Resource.Id.errorHeader);
            var currentError = FindViewById<BaseSettingsItem>(Resource.Id.currentError);

            #region Binding

            // Bindings added to this set take effect only when set.Apply() runs at the end of
            // SetupView.
            var set = this.CreateBindingSet<MachineInfoView, MachineInfoViewModel>();

            // About
            set.Bind(aboutHeader).For(x => x.Title).To(vm => vm.AboutSectionTitle).OneTime();
            // No mode is given here, so MvvmCross uses its default binding mode for this property.
            set.Bind(machineType).For(x => x.Title).To(vm => vm.MachineType.Title);
            set.Bind(machineType).For(x => x.Content).To(vm => vm.MachineType.Value);

            set.Bind(builtInType).For(x => x.Visibility).To(vm => vm.IsBuiltIn).WithConversion(new VisibilityGoneValueConverter(false)); // Only visible on MAG
            set.Bind(builtInType).For(x => x.Title).To(vm => vm.BuiltInType.Title).OneWay(); // Only visible on MAG
            set.Bind(builtInType).For(x => x.Content).To(vm => vm.BuiltInType.Value).OneWay(); // Only visible on MAG

            set.Bind(partNumber).For(x => x.Title).To(vm => vm.PartNo.Title).OneWay();
            set.Bind(partNumber).For(x => x.Content).To(vm => vm.PartNo.Value).OneWay();

            set.Bind(version).For(x => x.Title).To(vm => vm.Version.Title).OneWay();
            set.Bind(version).For(x => x.Content).To(vm => vm.Version.Value).OneWay();

            set.Bind(brainboardSerialNumber).For(x => x.Title).To(vm => vm.BrainboardSerialNumber.Title).OneWay();
            set.Bind(brainboardSerialNumber).For(x => x.Content).To(vm => vm.BrainboardSerialNumber.Value).OneWay();
            // The converter is built with true here and driven by IsStrengthMirror, whereas the
            // IsBuiltIn bindings pass false, so the two flags map to visibility differently.
            set.Bind(brainboardSerialNumber).For(x => x.Visibility).To(vm => vm.IsStrengthMirror).WithConversion(new VisibilityGoneValueConverter(true)).OneWay();

            // Rows under this check are looked up and bound only on tablets; on phones their
            // fields stay null.
            if (ViewModel.IsTablet)
            {
                attachedMachineType = FindViewById<BaseSettingsItem>(Resource.Id.attachedMachineType);
                attachedPartNumber = FindViewById<BaseSettingsItem>(Resource.Id.attachedPartNumber);

                set.Bind(attachedPartNumber).For(x => x.Title).To(vm => vm.AttachedPartNo.Title).OneWay();
                set.Bind(attachedPartNumber).For(x => x.Content).To(vm => vm.AttachedPartNo.Value).OneWay();

                set.Bind(attachedMachineType).For(x => x.Title).To(vm => vm.AttachedMachineType.Title);
                set.Bind(attachedMachineType).For(x => x.Content).To(vm => vm.AttachedMachineType.Value);

                // Only IF it's MAG
                consoleGuid = FindViewById<BaseSettingsItem>(Resource.Id.consoleGuid);
                macAddress = FindViewById<BaseSettingsItem>(Resource.Id.macAddress);

                // The title is a fixed resource string set directly, and only the content is
                // bound.
                consoleGuid.Title = AppStrings.settings_console_guid;
                set.Bind(consoleGuid).For(x => x.Content).To(vm => vm.ConsoleGuid).OneWay();
                set.Bind(consoleGuid).For(x => x.Visibility).To(vm => vm.IsBuiltIn).WithConversion(new VisibilityGoneValueConverter(false)).OneWay();

                macAddress.Title = AppStrings.settings_mac_address;
                set.Bind(macAddress).For(x => x.Content).To(vm => vm.MacAddress).OneWay();
                set.Bind(macAddress).For(x => x.Visibility).To(vm => vm.IsBuiltIn).WithConversion(new VisibilityGoneValueConverter(false)).OneWay();
            }

            // Max Performance
            set.Bind(maxPerformanceHeader).For(x => x.Title).To(vm => vm.MaxPerformanceTitle).OneTime();

            set.Bind(maxResistance).For(x => x.Title).To(vm => vm.MaxResistance.Title).OneWay();
            set.Bind(maxResistance).For(x => x.Content).To(vm => vm.MaxResistance.Value).OneWay();

            set.Bind(maxIncline).For(x => x.Title).To(vm => vm.MaxIncline.Title).OneWay();
            set.Bind(maxIncline).For(x => x.Content).To(vm => vm.MaxIncline.Value).OneWay();

            set.Bind(minIncline).For(x => x.Title).To(vm => vm.MinIncline.Title).OneWay();
            set.Bind(minIncline).For(x => x.Content).To(vm => vm.MinIncline.Value).OneWay();

            set.Bind(maxMph).For(x => x.Title).To(vm => vm.MaxMph.Title).OneWay();
            set.Bind(maxMph).For(x => x.Content).To(vm => vm.MaxMph.Value).OneWay();

            set.Bind(maxKph).For(x => x.Title).To(vm => vm.MaxKph.Title).OneWay();
            set.Bind(maxKph).For(x => x.Content).To(vm => vm.MaxKph.Value).OneWay();

            // Total Activity
            set.Bind(totalActivityHeader).For(x => x.Title).To(vm => vm.TotalActivityTitle).OneTime();

            // FindViewById returns null when the id is absent from the inflated layout, so these
            // rows are bound only if the layout in use contains them.
            if (hoursOfUsage != null)
            {
                set.Bind(hoursOfUsage).For(x => x.Title).To(vm => vm.TotalTimeTitle).OneWay();
                set.Bind(hoursOfUsage).For(x => x.Content).To(vm => vm.TotalTimeValue).OneWay();
                set.Bind(hoursOfUsage).For("Visibility").To(vm => vm.IsBuiltIn).WithConversion(visibilityGoneValueConverter);
            }

            // Unlike hoursOfUsage and numberOfWorkouts, odometer is bound without a null check, so
            // it must exist in both layouts.
            set.Bind(odometer).For(x => x.Title).To(vm => vm.OdometerTitle);
            set.Bind(odometer).For(x => x.Content).To(vm => vm.OdometerDistance);

            if (numberOfWorkouts != null)
            {
                set.Bind(numberOfWorkouts).For(x => x.Title).To(vm => vm.NumberOfWorkouts.Title).OneWay();
                set.Bind(numberOfWorkouts).For(x => x.Content).To(vm => vm.NumberOfWorkouts.Value).OneWay();
                set.Bind(numberOfWorkouts).For("Visibility").To(vm => vm.IsBuiltIn).WithConversion(visibilityGoneValueConverter);
            }

            set.Bind(errorHeader).For(x => x.Title).To(vm => vm.ErrorSectionTitle).OneTime();
            set.Bind(currentError).For(x => x.Title).To(vm => vm.CurrentErrorTitle);
            set.Bind(currentError).For(x => x.Content).To(vm => vm.CurrentErrorValue);

            // Tapping the toolbar back button runs the view model's CloseViewModel command.
            set.Bind(Toolbar.BackButtonView).For(v => v.ClickEvent()).To(vm => vm.CloseViewModel);

            set.Apply();
            #endregion
        }

        /// <summary>
        /// The handler fires on the fourth tap. The counter goes 1, 2, 3, then 4 &gt; 3 opens the
        /// app and resets it to 0. OnPause does not reset it, so taps count across pause and
        /// resume.
        /// </summary>
        void OnUuidClick(object sender, EventArgs e)
        {
            uuidClickCounter++;

            if (uuidClickCounter > 3)
            {
                OpenEruAdmin();
                uuidClickCounter = 0;
            }
        }

        void OpenEruAdmin()
        {
            // GetLaunchIntentForPackage returns null when the package is not installed or has no
            // launchable activity, and in that case the method just returns.
            var launchIntent = PackageManager.GetLaunchIntentForPackage(AppFqn.Eru);
            if (launchIntent == null)
            {
                return;
            }
            StartActivity(launchIntent);
        }

        protected override void OnPause()
        {
            base.OnPause();

            // The check matches OnResume, so a handler is removed only where one could have been
            // added.
            if (ViewModel.IsBuiltIn && consoleGuid != null)
            {
                consoleGuid.Click -= OnUuidClick;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            // Removing before adding keeps exactly one subscription, even if OnResume runs again
            // without a matching OnPause.
            if (ViewModel.IsBuiltIn && consoleGuid != null)
            {
                consoleGuid.Click -= OnUuidClick;
                consoleGuid.Click += OnUuidClick;
            }
        }

        protected override void CleanUp()
        {
            // Each DisposeSafe result is written back into its field, so the fields no longer
            // point at the disposed rows.
            aboutHeader = aboutHeader.DisposeSafe();
            machineType = machineType.DisposeSafe();
            attachedMachineType = attachedMachineType.DisposeSafe();
            builtInType = builtInType.DisposeSafe();
            partNumber = partNumber.DisposeSafe();
            attachedPartNumber = attachedPartNumber.DisposeSafe();
            version = version.DisposeSafe();
            brainboardSerialNumber = brainboardSerialNumber.DisposeSafe();

            // The handler is removed whatever IsBuiltIn is, before the row is disposed, so the
            // event no longer references this activity.
            if (consoleGuid != null)
            {
                consoleGuid.Click -= OnUuidClick;
            }
            consoleGuid = consoleGuid.DisposeSafe();
            macAddress = macAddress.DisposeSafe();

            maxPerformanceHeader = maxPerformanceHeader.DisposeSafe();
            maxResistance = maxResistance.DisposeSafe();
            maxIncline = maxIncline.DisposeSafe();
            minIncline = minIncline.DisposeSafe();
            maxMph = maxMph.DisposeSafe();
            maxKph = maxKph.DisposeSafe();

            totalActivityHeader = totalActivityHeader.DisposeSafe();
            hoursOfUsage = hoursOfUsage.DisposeSafe();
            odometer = odometer.DisposeSafe();
            numberOfWorkouts = numberOfWorkouts.DisposeSafe();

            // The base CleanUp runs last, after all rows held by this class have been released.
            base.CleanUp();
        }
        #endregion
    }
}
