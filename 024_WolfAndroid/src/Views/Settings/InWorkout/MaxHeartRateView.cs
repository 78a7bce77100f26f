/*
 * Shows the maximum heart rate setting screen: a picker of bpm values, a reset action and a test
 * action, all bound to MaxHeartRateViewModel. SetupView fills the picker from the view model, then
 * binds titles, texts, clicks and visibility. The user's picks flow back through OnOptionSelected,
 * which hands the leading number to SetHeartRateMax. While IsLoading is true, the toolbar back
 * button is disabled and the hardware back press is ignored, so the screen cannot be left
 * mid-load.
 */
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using Wolf.Android.Controls;
using Shire.Android.Controls;
using Shire.Core.ShireMvx;
using Shire.Core.Converters;
using Wolf.Core.ViewModels.Settings.InWorkout;
using Wolf.Android.Converters;
using Shire.Android.Converters;

namespace Wolf.Android.Views.Settings.InWorkout
{
	[Activity(Theme = "@style/SettingsTheme.Light", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize)]
	[Platform(PlatformAttribute.FormFactorType.fenreVio, typeof(MaxHeartRateViewModel))]
	public class MaxHeartRateView : BaseActivity<MaxHeartRateViewModel>
	{
		protected override int LayoutResId { get { return Resource.Layout.MaxHeartRate_View; } }

		protected override void SetupView()
		{
			base.SetupView();
			var maxHrSettingItemInfo = FindViewById<SettingsItemTitle>(Resource.Id.max_hr_setting_item);
			var maxHrSpinner = FindViewById<SettingsPickerWithAction>(Resource.Id.max_hr_setting_horizontal_item);
			var takeTheTestItemInfo = FindViewById<SettingsItemWithAction>(Resource.Id.take_test_setting_horizontal_item);
			var takeTheTestHorizontalDivider = FindViewById(Resource.Id.max_hr_take_the_test_divider);
			var loadingIndicatorBg = FindViewById(Resource.Id.max_hr_test_loading_background);

			// Options are plain bpm numbers in the view model's order, so 185 becomes "185" and
			// picker positions line up with SpinnerHRMaxValues.
			maxHrSpinner.Options = ViewModel.SpinnerHRMaxValues.Select(data => data.Bpm.ToString()).ToList();
			maxHrSpinner.OnOptionSelected = OnOptionSelected;
			// SelectedHRMax.Value is read directly here, so the view model must already hold a
			// selection before setup runs.
			maxHrSpinner.SelectedValue = string.Format(Core.Resources.AppStrings.settings_maxhr_my_max_heart_rate_bpm, ViewModel.SelectedHRMax.Value.Bpm);

			var set = this.CreateBindingSet<MaxHeartRateView, MaxHeartRateViewModel>();

			// Toolbar bindings
			set.Bind(Toolbar).For(x => x.TitleText).To(vm => vm.Title);
            set.Bind(Toolbar.BackButtonView).For(MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView)).To(x => x.CloseViewModel);
            set.Bind(Toolbar.BackButtonView).For(x => x.Enabled).To(vm => vm.IsLoading).WithConversion(new NegateBoolValueConverter());

			// Max heart rate main bindings
			set.Bind(maxHrSettingItemInfo).For(x => x.Title).To(vm => vm.MaxHeartRateTitle);
			set.Bind(maxHrSettingItemInfo).For(x => x.Content).To(vm => vm.MaxHeartRateDescription);

			// MY Max Heart Rate Spinner bindings
			set.Bind(maxHrSpinner).For(x => x.Title).To(vm => vm.MyMaxHeartRateTitle);
			set.Bind(maxHrSpinner.ActionItem).For(x => x.Text).To(vm => vm.MyMaxHeartRateReset);
			set.Bind(maxHrSpinner.ActionItem).For(MvxBindingHelpers.ClickEvent(maxHrSpinner)).To(vm => vm.OnResetToDefaultClicked);
			set.Bind(maxHrSpinner.Spinner).For(x => x.Text).To(vm => vm.SelectedMaxHeartRateText).OneWay();
			set.Bind(maxHrSpinner).For(spinner => spinner.Content).To(vm => vm.SelectedHRMax);
			// One-way binding: the view model drives the shown value, and user picks return only
			// through OnOptionSelected.
			set.Bind(maxHrSpinner).For(x => x.SelectedValue).To(vm => vm.SelectedHRMax).OneWay().WithConversion(new HeartRateSpinnerModelValueConverter());

			// Take the test bindings
			set.Bind(takeTheTestItemInfo).For(x => x.Title).To(vm => vm.MaxHeartRateTestTitle);
			set.Bind(takeTheTestItemInfo.ActionItem).For(x => x.Text).To(vm => vm.MaxHeartRateTestButtonTitle);
			set.Bind(takeTheTestItemInfo.ActionItem).For(MvxBindingHelpers.ClickEvent(takeTheTestItemInfo)).To(vm => vm.OnTakeTheTestClicked);

			// The divider uses the inverted converter, so it hides while loading, when the loading
			// background becomes visible.
			set.Bind(takeTheTestHorizontalDivider).For(v => v.Visibility).To(vm => vm.IsLoading).WithConversion(new InvertedVisibilityGoneValueConverter());
			set.Bind(loadingIndicatorBg).For(v => v.Visibility).To(vm => vm.IsLoading).WithConversion(new VisibilityGoneValueConverter(false));

			// Apply all bindings
			set.Apply();
		}

		public override void OnBackPressed()
		{
			// This matches the disabled toolbar back button, so a back press during loading does
			// not close the activity.
			if (ViewModel.IsLoading.Value)
			{
				return;
			}

			base.OnBackPressed();
		}

		private void OnOptionSelected(string selectedValue)
		{
			// Only the text before the first space is passed on, so "185" stays "185" and a value
			// with trailing text keeps just its number. An empty string yields one empty token.
			string[] strings = selectedValue.Split(' ');
			ViewModel.SetHeartRateMax(strings[0]);
		}
	}
}
