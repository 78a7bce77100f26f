/*
 * Shows and edits the resting heart-rate setting. The picker is filled once from the view model's
 * list of heart-rate entries, each shown as its Bpm number as text. A choice the user makes goes
 * straight to DoSetRestingHR, while one-way bindings keep the selection and the spinner text in
 * step with the view model. The toolbar back button and the reset action are bound to view-model
 * commands.
 */
namespace Wolf.Android.Settings.InWorkout
{
    using global::Android.App;
    using global::Android.Content.PM;
    using Wolf.Android.Source.Views;
    using Wolf.Android.Views;
    using Wolf.Core.ViewModels.Settings.InWorkout;
    using Wolf.Android.Controls;
    using Shire.Android.Controls;
    using MvvmCross.Binding.BindingContext;
    using System.Linq;
    using Shire.Core.ShireMvx;
    using global::Android.OS;
    using Wolf.Android.Converters;

    [Activity(Theme = "@style/SettingsTheme.Light", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
    [Platform(PlatformAttribute.FormFactorType.Handheld, typeof(SettingsRestingHRViewModel))]
    public class SettingsRestingHRView : BaseActivity<SettingsRestingHRViewModel>
    {
        protected override int LayoutResId
        {
            get
            {
                return Resource.Layout.SettingsRestingHeartrateView;
            }
        }

        SettingsPickerWithAction restingHr;

        protected override void SetupView()
        {
            base.SetupView();

            //Toolbar
            this.Toolbar.TitleText = Core.Resources.AppStrings.resting_heartrate_setting_title;

            //Description
            var description = this.FindViewById<SettingsItemTitle>(Resource.Id.description);
            description.Title = Core.Resources.AppStrings.resting_heartrate_setting_main_label;
            description.Content = Core.Resources.AppStrings.resting_heartrate_setting_main_label_description;

            //Picker
            restingHr = this.FindViewById<SettingsPickerWithAction>(Resource.Id.rest_hr);
            restingHr.Title = Core.Resources.AppStrings.resting_heartrate_setting_spinner_label;
            restingHr.ActionItem.Text = Core.Resources.AppStrings.resting_heartrate_setting_reset_to_default.ToUpper();

            // Options hold only the Bpm numbers as strings, so the selected value on the next line
            // uses the same Bpm-to-string form to line up with one entry.
            restingHr.Options = ViewModel.HeartRateRestData.Select(data => data.Bpm.ToString()).ToList();
            restingHr.SelectedValue = ViewModel.SelectedHeartRateRest.Value.Bpm.ToString();
            // A direct callback rather than a binding, so a user pick reaches DoSetRestingHR
            // without passing through the one-way SelectedValue binding below.
            restingHr.OnOptionSelected = ViewModel.DoSetRestingHR;

            var set = this.CreateBindingSet<SettingsRestingHRView, SettingsRestingHRViewModel>();
            // One-way only: view-model changes, such as a reset, move the picker, but the picker
            // never writes back through this binding; the converter turns the view-model entry
            // into the picker's string value.
            set.Bind(restingHr).For(v => v.SelectedValue).To(vm => vm.SelectedHeartRateRest).OneWay().WithConversion(new HeartRateSpinnerModelValueConverter());
            set.Bind(this.Toolbar.BackButtonView).For(this.Toolbar.BackButtonView.ClickEvent()).To(x => x.CloseViewModel);
            // The spinner's visible text comes from its own view-model string rather than from
            // SelectedValue, so it can differ from the bare Bpm number.
            set.Bind(restingHr.Spinner).For(x => x.Text).To(vm => vm.SelectedRestHeartRateText).OneWay();
            // The reset action runs ResetRestingToDefaultCommand; the new value then returns
            // through the SelectedHeartRateRest binding above.
            set.Bind(restingHr.ActionItem).For(restingHr.ClickEvent()).To(vm => vm.ResetRestingToDefaultCommand);
            set.Apply();
        }
    }
}
