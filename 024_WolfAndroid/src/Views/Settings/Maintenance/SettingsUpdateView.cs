/*
 * Drives the settings update screen from SettingsUpdateViewModel. Four layouts (preparing,
 * uploading, success and failure) each have their visibility bound to their own view model flag,
 * and each state's label shows the shared StatusText. The uploading state also binds Progress to
 * the progress bar and, through UploadingProgressConverter, to a text label. CanClose governs both
 * the toolbar back button's visibility and whether the back key is honoured. The retry layout
 * slides in and out through the nested AnimateBottomVisibilityConverter.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Transitions;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Wolf.Android.Views.Settings;
using Wolf.Core.Converters.Settings;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.Maintenance;

namespace Wolf.Android.Views.Settings.Maintenance
{
	[Activity(ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize, Theme = "@style/SettingsTheme.Light")]
	public class SettingsUpdateView : BaseActivity<SettingsUpdateViewModel>
	{
		protected override int LayoutResId => Resource.Layout.view_settings_update;

		protected override void SetupView()
		{
			base.SetupView();

			Toolbar.TitleText = AppStrings.update;

			var isGoneConverter = new VisibilityGoneValueConverter(invert: false);
			// This converter is used only for the back button; every state layout uses the Gone
			// converter instead.
			var visibilityInvisibleConverter = new VisibilityInvisibleValueConverter(invert: false);

			var bindingSet = this.CreateBindingSet<SettingsUpdateView, SettingsUpdateViewModel>();

			bindingSet.Bind(Toolbar.BackButtonView).For(x => x.Visibility).To(vm => vm.CanClose).WithConversion(visibilityInvisibleConverter, null);
			bindingSet.Bind(Toolbar.BackButtonView).For(MvxBindingHelpers.ClickEvent(Toolbar.BackButtonView)).To(vm => vm.CloseViewModel);

			var preparingLayout = FindViewById<LinearLayout>(Resource.Id.settings_update_preparing_layout);
			var preparingLabel = FindViewById<FenrevioTextView>(Resource.Id.settings_update_status_label);
			bindingSet.Bind(preparingLayout).For(x => x.Visibility).To(vm => vm.PreparingVisible).WithConversion(isGoneConverter, null);
			bindingSet.Bind(preparingLabel).For(x => x.Text).To(vm => vm.StatusText);

			var uploadingLayout = FindViewById<LinearLayout>(Resource.Id.settings_update_uploading_layout);
			var uploadingProgressBar = FindViewById<ProgressBar>(Resource.Id.settings_update_uploading_progress_bar);
			var uploadingProgressLabel = FindViewById<FenrevioTextView>(Resource.Id.settings_update_uploading_percentage_label);
			var uploadingStatusProgressLabel = FindViewById<FenrevioTextView>(Resource.Id.settings_update_uploading_status_progress_label);
			bindingSet.Bind(uploadingLayout).For(x => x.Visibility).To(vm => vm.UploadingVisible).WithConversion(isGoneConverter, null);
			bindingSet.Bind(uploadingProgressBar).For(x => x.Progress).To(vm => vm.Progress);
			bindingSet.Bind(uploadingProgressLabel).For(x => x.Text).To(vm => vm.StatusText);
			// ViewModel.Size is read once, when this converter is built, so a size that changes
			// after SetupView does not reach this label.
			bindingSet.Bind(uploadingStatusProgressLabel).For(x => x.Text).To(vm => vm.Progress).WithConversion(new UploadingProgressConverter(ViewModel.Size), null);

			var successLayout = FindViewById<LinearLayout>(Resource.Id.settings_update_success_layout);
			var successLabel = FindViewById<FenrevioTextView>(Resource.Id.settings_update_success_label);
			var okButton = FindViewById<FenrevioButton>(Resource.Id.settings_update_ok_button);
			okButton.Text = AppStrings.ok;
			bindingSet.Bind(successLayout).For(x => x.Visibility).To(vm => vm.SuccessVisible).WithConversion(isGoneConverter, null);
			bindingSet.Bind(successLabel).For(x => x.Text).To(vm => vm.StatusText);
			bindingSet.Bind(okButton).For(MvxBindingHelpers.ClickEvent(okButton)).To(vm => vm.CloseViewModel);

			var overlay = FindViewById<RelativeLayout>(Resource.Id.settings_update_root_layout);
			var failedLayout = FindViewById<LinearLayout>(Resource.Id.settings_update_failed_layout);
			var failureLabel = FindViewById<FenrevioTextView>(Resource.Id.settings_update_failed_label);
			var retryLayout = FindViewById<LinearLayout>(Resource.Id.settings_update_retry_layout);
			var unableToUpdateLabel = FindViewById<FenrevioTextView>(Resource.Id.settings_update_unable_to_update_label);
			var retryButton = FindViewById<FenrevioTextView>(Resource.Id.settings_update_retry_button);
			unableToUpdateLabel.Text = AppStrings.ble_update_unable_to_update;
			retryButton.Text = AppStrings.retry;
			bindingSet.Bind(failedLayout).For(x => x.Visibility).To(vm => vm.FailedVisible).WithConversion(isGoneConverter, null);
			bindingSet.Bind(failureLabel).For(x => x.Text).To(vm => vm.StatusText);
			bindingSet.Bind(retryButton).For(MvxBindingHelpers.ClickEvent(retryButton)).To(vm => vm.RetryCommand);
			// The retry layout follows the same FailedVisible flag as the failure layout, but
			// through the animating converter. That converter needs the root overlay as the scene
			// to animate and the retry layout itself to read its current visibility.
			bindingSet.Bind(retryLayout).For(x => x.Visibility).To(vm => vm.FailedVisible).WithConversion(new AnimateBottomVisibilityConverter(overlay, retryLayout), null);

			bindingSet.Apply();
		}

		public override void OnBackPressed()
		{
			// When CanClose is false, the back press is dropped and the activity stays open; the
			// base handling runs only when it is true.
			if (ViewModel.CanClose.Value)
			{
				base.OnBackPressed();
			}
		}

		protected override void CleanUp()
		{
			base.CleanUp();
		}

		/// <summary>
		/// Maps a bool to Visible or Gone. When the new value differs from the view's current
		/// visibility, it starts a 500 ms bottom slide on the root before the binding applies the
		/// result.
		/// </summary>
		private class AnimateBottomVisibilityConverter : MvvmCross.Platform.Converters.MvxValueConverter<bool, ViewStates>
		{
			private readonly ViewGroup root;
			private readonly View affected;

			public AnimateBottomVisibilityConverter(ViewGroup root, View affected)
			{
				this.root = root;
				this.affected = affected;
			}

			protected override ViewStates Convert(bool value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
			{
				// This is true when the view is showing right now; the binding applies the
				// returned state after Convert, so this reflects the state before the change.
				bool shouldAnimate = affected.Visibility == ViewStates.Visible;

				// Example: the retry layout is Gone (shouldAnimate false) and FailedVisible turns
				// true, so the values differ, a slide from the bottom is scheduled on root, and
				// Visible is returned for the animated change. If true arrives while the layout is
				// already visible, no slide starts.
				if (value != shouldAnimate)
				{
					Slide slide = new Slide(GravityFlags.Bottom);
					slide.SetDuration(500);
					TransitionManager.BeginDelayedTransition(root, slide);
				}
				else
				{
					// The visibility is not changing, so any transitions still running on root are
					// ended rather than left playing.
					TransitionManager.EndTransitions(root);
				}

				return value ? ViewStates.Visible : ViewStates.Gone;
			}
		}
	}
}
