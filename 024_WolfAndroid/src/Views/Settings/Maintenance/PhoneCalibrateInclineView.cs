/*
 * Shows the incline calibration screen from PhoneCalibrateInclineViewModel. SetupView sets the
 * toolbar title, the begin button text, the instructions title and the details once. It then binds
 * the toolbar buttons, the loading indicator and the status label to HasStarted, IsInProgress and
 * Status. The begin button, title and description use the inverted Gone converter on HasStarted,
 * while the status label uses the non-inverted one, so they swap visibility when calibration
 * starts.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Media;
using Android.Net;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using System;
using Wolf.Android.Views;
using Wolf.Core;
using Wolf.Core.Converters.Settings;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;

namespace Wolf.Android.Views.Settings.Maintenance
{
	/// <summary>
	/// ScreenOrientation.Behind gives this activity the orientation of the activity beneath it in
	/// the stack, and the listed configuration changes are handled without recreating the activity.
	/// </summary>
	[Activity(ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize, Theme = "@style/SettingsTheme.Light", ScreenOrientation = ScreenOrientation.Behind)]
	public class PhoneCalibrateInclineView : BaseActivity<PhoneCalibrateInclineViewModel>
	{
		private FenrevioTextView title;
		private FenrevioTextView description;
		private FenrevioTextView status;
		private CircularLoadingView loadingIndicator;

		protected override int LayoutResId => Resource.Layout.phone_view_calibrate_incline_device;

		protected override void SetupView()
		{
			base.SetupView();

			Toolbar.TitleText = ViewModel.Title;

			// The text is uppercased with the invariant culture, so the result does not depend on
			// the device locale.
			Toolbar.RightTextButton.Text = AppStrings.begin.ToUpperInvariant();

			title = FindViewById<FenrevioTextView>(Resource.Id.calibrate_incline_title);
			// The title and instructions are copied once here rather than bound, so later changes
			// to these view model properties do not reach the screen.
			title.Text = ViewModel.InstructionsTitle;

			description = FindViewById<FenrevioTextView>(Resource.Id.calibrate_incline_instructions);
			description.Text = ViewModel.InstructionDetails;

			status = FindViewById<FenrevioTextView>(Resource.Id.calibrate_incline_status);

			loadingIndicator = FindViewById<CircularLoadingView>(Resource.Id.calibrate_incline_loading);

			var isNotVisibly = new VisibilityGoneValueConverter(invert: false);
			var isGoneConverter = new VisibilityGoneValueConverter(invert: true);
			// This is the only Invisible converter here and it drives the back button; Android's
			// Invisible state keeps a view's layout space, whereas Gone removes it.
			var visibilityInvisibleConverter = new VisibilityInvisibleValueConverter(true);

			var bindingSet = this.CreateBindingSet<PhoneCalibrateInclineView, PhoneCalibrateInclineViewModel>();
			bindingSet.Bind(Toolbar.RightTextButton).For(MvxBindingHelpers.ClickEvent(Toolbar.RightTextButton)).To(vm => vm.CalibrateCommand);
			bindingSet.Bind(Toolbar.RightTextButton).For(x => x.Visibility).To(vm => vm.HasStarted).WithConversion(isGoneConverter, null);
			bindingSet.Bind(Toolbar.BackButtonView).For(MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView)).To(vm => vm.CloseViewModel);
			bindingSet.Bind(Toolbar.BackButtonView).For(x => x.Visibility).To(vm => vm.IsInProgress).WithConversion(visibilityInvisibleConverter, null);
			bindingSet.Bind(title).For(x => x.Visibility).To(vm => vm.HasStarted).WithConversion(isGoneConverter, null);
			bindingSet.Bind(description).For(x => x.Visibility).To(vm => vm.HasStarted).WithConversion(isGoneConverter, null);
			bindingSet.Bind(loadingIndicator).For(x => x.Visibility).To(vm => vm.IsInProgress).WithConversion(isNotVisibly, null);
			bindingSet.Bind(status).For(x => x.Visibility).To(vm => vm.HasStarted).WithConversion(isNotVisibly, null);
			bindingSet.Bind(status).For(x => x.Text).To(vm => vm.Status);

			bindingSet.Apply();
		}
	}
}
