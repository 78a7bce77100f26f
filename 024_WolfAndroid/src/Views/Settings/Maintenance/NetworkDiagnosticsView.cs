/*
 * Sets up the network diagnostics dialog: it sizes the dialog from a width dimension resource,
 * fills fixed labels from AppStrings, and binds the start and close buttons, the progress bar and
 * the progress label to NetworkDiagnosticsViewModel. All bindings are gathered in one binding set
 * and take effect together when Apply is called at the end of OnViewCreated. OnResume then stops
 * touches outside the dialog from dismissing it.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Converters;
using System.Linq.Expressions;
using Wolf.Android.Controls;
using Wolf.Android.Views.Settings;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels.Settings.Maintenance;

namespace Wolf.Android.Views.Settings.Maintenance
{
	[Activity(ConfigurationChanges = ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenSize, Theme = "@style/SettingsTheme.Light")]
	public class NetworkDiagnosticsView : BaseSettingsDialogView<NetworkDiagnosticsViewModel>
	{
		protected override int LayoutId => Resource.Layout.view_network_diagnostics;
		protected override int MeasuredWidthDimenRes => Resource.Dimension.dialog_width_500dp;

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);

			// Setup UI elements
			var title = view.FindViewById<FenrevioTextView>(Resource.Id.view_network_diagnostics_title_label);
			title.Text = AppStrings.settings_network_diagnostics_title;

			// Built once for the close button's text binding, so that button's label is chosen
			// from these two strings by AnalysisRunning instead of staying fixed.
			var booleanToStringConverter = new BoolToStringConverter(AppStrings.settings_network_diagnostics_cancel_analysis, AppStrings.cancel, null);
			// Runs in Suffix mode, and the percent-complete string is passed as the binding
			// parameter below, so the label shows ProgressPercentage followed by that string.
			var percentageConverter = new StringConcatenationConverter { ConcatenationMode = StringConcatenationConverter.StringConcatenationMode.Suffix };

			// Set data bindings
			var bindingSet = this.CreateBindingSet<NetworkDiagnosticsView, NetworkDiagnosticsViewModel>();

			var closeAnalysisButton = view.FindViewById<TypefaceButton>(Resource.Id.view_network_diagnostics_close_diagnostics_button);
			// This is only the starting text; once the bindings are applied, the text binding two
			// lines down replaces it based on AnalysisRunning.
			closeAnalysisButton.Text = AppStrings.settings_network_diagnostics_cancel_analysis;
			bindingSet.Bind(closeAnalysisButton).For(MvxBindingHelpers.ClickEvent(closeAnalysisButton)).To((NetworkDiagnosticsViewModel vm) => vm.CloseAnalysis);
			bindingSet.Bind(closeAnalysisButton).For(x => x.Text).To((NetworkDiagnosticsViewModel vm) => vm.AnalysisRunning).WithConversion(booleanToStringConverter, null);

			var startAnalysisButton = view.FindViewById<TypefaceButton>(Resource.Id.view_network_diagnostics_start_analysis_button);
			startAnalysisButton.Text = AppStrings.settings_network_diagnostics_start_analysis;
			bindingSet.Bind(startAnalysisButton).For(MvxBindingHelpers.ClickEvent(startAnalysisButton)).To((NetworkDiagnosticsViewModel vm) => vm.RunAnalysis);

			// The decorator runs the negation converter before the Gone-visibility converter, so
			// the start button's visibility follows the inverse of AnalysisRunning.
			bindingSet.Bind(startAnalysisButton).For(x => x.Visibility).To((NetworkDiagnosticsViewModel vm) => vm.AnalysisRunning)
				.WithConversion(new ValueConverterDecorator<bool, ViewStates>(new NegateBoolValueConverter(), new VisibilityGoneValueConverter(false)), null);

			var analysisProgressBar = view.FindViewById<ProgressBar>(Resource.Id.view_network_diagnostics_analysis_progress_bar);
			bindingSet.Bind(analysisProgressBar).For(x => x.Progress).To((NetworkDiagnosticsViewModel vm) => vm.ProgressPercentage);

			var analysisProgressLabel = view.FindViewById<FenrevioTextView>(Resource.Id.view_network_diagnostics_analysis_progress_label);
			bindingSet.Bind(analysisProgressLabel).For(x => x.Text).To((NetworkDiagnosticsViewModel vm) => vm.ProgressPercentage)
				.WithConversion(percentageConverter, AppStrings.settings_network_diagnostics_percent_complete);

			// Apply bindings
			bindingSet.Apply();
		}

		public override void OnResume()
		{
			base.OnResume();

			// This runs on every resume, so a touch outside the dialog does not dismiss it and the
			// dialog is closed through the bound buttons.
			Dialog.SetCanceledOnTouchOutside(false);
		}

		protected override void CleanUp()
		{
		}
	}
}
