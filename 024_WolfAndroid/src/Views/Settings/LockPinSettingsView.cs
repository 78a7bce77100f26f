/*
 * Shows the lock PIN settings and wires each control to the view model with one binding set. A
 * switch toggles the PIN through DoLockPinToggle, and the enabled layout and settings item appear
 * only while LockPinEnabled holds. Each of the four PIN digits has a text view bound two-way to
 * its PinNumber property, plus a stars image and a dots image whose visibility follows
 * LockPinVisible. The toolbar back button and the hardware back key both run CloseViewModel.
 */
using Android.App;
using Wolf.Core.ViewModels.Settings.LockPinSettings;
using Android.Content.PM;
using Wolf.Android.Controls;
using Android.Runtime;
using Wolf.Core.Resources;using Android.OS;
using System.Linq.Expressions;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using MvvmCross.Droid.Views;
using Android.Views;
using MvvmCross.Platform.Converters;
using Android.Widget;using Shire.Core.ShireMvx;

namespace Wolf.Android.Views.Settings
{
    [Activity(Theme = "@style/SettingsTheme.Light", ScreenOrientation = ScreenOrientation.Behind, ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.UiMode | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden)]
    public class LockPinSettingsView : BaseActivity<LockPinSettingsViewModel>
    {
        /// <summary>
        /// Phones get the _phone layout, and tablets get the plain LockPinSettingsView layout.
        /// </summary>
        protected override int LayoutResId => !IsTablet ? Resource.Layout.LockPinSettingsView_phone : Resource.Layout.LockPinSettingsView;

        protected override void SetupView()
        {
            base.SetupView();

            Toolbar.TitleText = AppStrings.settings_lock_pin_settings;

            var set = this.CreateBindingSet<LockPinSettingsView, LockPinSettingsViewModel>();

            #region Binding

            var lockPinEnabledLayout = FindViewById<LinearLayout>(Resource.Id.LockPinEnabledLayout);
            // Both this layout and the settings item below are hidden while the lock PIN is
            // disabled.
            set.Bind(lockPinEnabledLayout).For(x => x.Visibility).To(vm => vm.LockPinEnabled).WithConversion(new VisibilityGoneValueConverter());

            var lockPinSettingsItem = FindViewById<SettingsItem>(Resource.Id.LockPinSettingsIem);
            set.Bind(lockPinSettingsItem).For(x => x.Visibility).To(vm => vm.LockPinEnabled).WithConversion(new VisibilityGoneValueConverter());

            var switchItem = FindViewById<SettingsSwitchItem>(Resource.Id.LockPinSwitch);
            set.Bind(switchItem).For(x => x.Title).To(vm => vm.LockPinText);
            set.Bind(switchItem).For(x => x.Content).To(vm => vm.LockPinDescription);
            // The checked state comes from LockPinEnabled, while a tap is routed to the
            // DoLockPinToggle command. Changing the state therefore goes through the view model.
            set.Bind(switchItem).For(x => x.IsChecked).To(vm => vm.LockPinEnabled);
            set.Bind(switchItem).For(switchItem.ClickEvent()).To(vm => vm.DoLockPinToggle);

            var showPinItem = FindViewById<BaseSettingsItem>(Resource.Id.ShowPin);
            set.Bind(showPinItem).For(x => x.Content).To(vm => vm.LockPinShow);
            set.Bind(showPinItem).For(showPinItem.ClickEvent()).To(vm => vm.DoShowLockPin);


            //PIN 1
            var lockPinTouch1 = FindViewById<TextView>(Resource.Id.LockPinText1);

            // Binding the digit text two-way lets a change on either side update the other.
            set.Bind(lockPinTouch1).For(x => x.Text).To(vm => vm.PinNumber1).TwoWay();
            // The digit text and the stars image use the default converter. The dots image gets a
            // converter built with true, so its visibility is computed differently from the same
            // LockPinVisible value. The same pattern repeats for all four digits.
            set.Bind(lockPinTouch1).For(x => x.Visibility).To(vm => vm.LockPinVisible).WithConversion(new VisibilityInvisibleValueConverter()).TwoWay();

            var lockPinTouchStars1 = FindViewById<ImageView>(Resource.Id.LockPinStars1);

            set.Bind(lockPinTouchStars1).For(x => x.Visibility).To(vm => vm.LockPinVisible).WithConversion(new VisibilityInvisibleValueConverter()).TwoWay();

            var lockPinTouchDots1 = FindViewById<ImageView>(Resource.Id.LockPinDots1);

            set.Bind(lockPinTouchDots1).For(x => x.Visibility).To(vm => vm.LockPinVisible).WithConversion(new VisibilityInvisibleValueConverter(true)).TwoWay();

            //PIN 2
            var lockPinTouch2 = FindViewById<TextView>(Resource.Id.LockPinText2);

            set.Bind(lockPinTouch2).For(x => x.Text).To(vm => vm.PinNumber2).TwoWay();
            set.Bind(lockPinTouch2).For(x => x.Visibility).To(vm => vm.LockPinVisible).WithConversion(new VisibilityInvisibleValueConverter()).TwoWay();

            var lockPinTouchStars2 = FindViewById<ImageView>(Resource.Id.LockPinStars2);

            set.Bind(lockPinTouchStars2).For(x => x.Visibility).To(vm => vm.LockPinVisible).WithConversion(new VisibilityInvisibleValueConverter()).TwoWay();

            var lockPinTouchDots2 = FindViewById<ImageView>(Resource.Id.LockPinDots2);

            set.Bind(lockPinTouchDots2).For(x => x.Visibility).To(vm => vm.LockPinVisible).WithConversion(new VisibilityInvisibleValueConverter(true)).TwoWay();

            //PIN 3
            var lockPinTouch3 = FindViewById<TextView>(Resource.Id.LockPinText3);

            set.Bind(lockPinTouch3).For(x => x.Text).To(vm => vm.PinNumber3).TwoWay();
            set.Bind(lockPinTouch3).For(x => x.Visibility).To(vm => vm.LockPinVisible).WithConversion(new VisibilityInvisibleValueConverter()).TwoWay();

            var lockPinTouchStars3 = FindViewById<ImageView>(Resource.Id.LockPinStars3);

            set.Bind(lockPinTouchStars3).For(x => x.Visibility).To(vm => vm.LockPinVisible).WithConversion(new VisibilityInvisibleValueConverter()).TwoWay();

            var lockPinTouchDots3 = FindViewById<ImageView>(Resource.Id.LockPinDots3);

            set.Bind(lockPinTouchDots3).For(x => x.Visibility).To(vm => vm.LockPinVisible).WithConversion(new VisibilityInvisibleValueConverter(true)).TwoWay();

            //PIN 4
            var lockPinTouch4 = FindViewById<TextView>(Resource.Id.LockPinText4);

            set.Bind(lockPinTouch4).For(x => x.Text).To(vm => vm.PinNumber4).TwoWay();
            set.Bind(lockPinTouch4).For(x => x.Visibility).To(vm => vm.LockPinVisible).WithConversion(new VisibilityInvisibleValueConverter()).TwoWay();

            var lockPinTouchStars4 = FindViewById<ImageView>(Resource.Id.LockPinStars4);

            set.Bind(lockPinTouchStars4).For(x => x.Visibility).To(vm => vm.LockPinVisible).WithConversion(new VisibilityInvisibleValueConverter()).TwoWay();

            var lockPinTouchDots4 = FindViewById<ImageView>(Resource.Id.LockPinDots4);

            set.Bind(lockPinTouchDots4).For(x => x.Visibility).To(vm => vm.LockPinVisible).WithConversion(new VisibilityInvisibleValueConverter(true)).TwoWay();

            // This id is the same one used for lockPinSettingsItem above, so the same view gets
            // the visibility binding plus the title and click bindings here.
            var changeLockPinItem = FindViewById<BaseSettingsItem>(Resource.Id.LockPinSettingsIem);
            set.Bind(changeLockPinItem).For(x => x.Title).To(vm => vm.LockPinChange);
            set.Bind(changeLockPinItem).For(changeLockPinItem.ClickEvent()).To(vm => vm.DoChangeLockPin);

            // The toolbar back button and OnBackPressed both run CloseViewModel, so both ways of
            // leaving the screen go through the view model.
            set.Bind(Toolbar.BackButtonView)
                .For(Toolbar.BackButtonView.ClickEvent())
                .To(vm => vm.CloseViewModel);
            #endregion
            // Apply is called once, after every binding has been added to the set.
            set.Apply();
        }

        /// <summary>
        /// The base OnBackPressed is not called, so the activity only closes if CloseViewModel
        /// closes it. If the view model or the command is null, the back key does nothing.
        /// </summary>
        public override void OnBackPressed()
        {
            ((ShireBaseViewModel)ViewModel)?.CloseViewModel?.Execute();
        }
    }
}
