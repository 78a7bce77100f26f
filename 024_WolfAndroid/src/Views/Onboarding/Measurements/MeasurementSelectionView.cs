/*
 * Onboarding step where the user picks metric or US standard units, then continues. OnViewCreated
 * labels two selection boxes and the Next button, then binds each box's selection, background and
 * text colours to the single IsMetric flag. Clicks on the boxes and on Next go to view-model
 * commands. Each box gets its own converter pair, built with opposite boolean arguments, so one
 * IsMetric value styles the two boxes differently. CleanUp disposes the views and those
 * converters.
 */
using System.Linq.Expressions;
using Wolf.Core.Resources;
using Wolf.Core.ViewModels;
using Wolf.Core.ViewModels.Onboarding.Measurements;
using MvvmCross.Binding.BindingContext;
using Android.OS;
using Android.Views;
using Wolf.Android.Controls;
using Shire.Android.Controls;
using Wolf.Android.Controls.Onboarding;
using Android.Content;
using Wolf.Android.Converters;
using Shire.Core.Converters;
using fenreVio.Extensions.Android;

namespace Wolf.Android.Views.Onboarding.Measurements
{
	public class MeasurementSelectionView : BaseFragment<MeasurementSelectionViewModel>
	{
		private OnboardingMeasurementSelectionBox _metricBox;
		private OnboardingMeasurementSelectionBox _usStandardBox;
		private MeasurementSelectedConverter _metricBackgroundConverter;
		private MeasurementSelectedConverter _usBackgroundConverter;
		private MeasurementSelectedTextColorConverter _metricColorConverter;
		private MeasurementSelectedTextColorConverter _usColorConverter;
		private FenrevioButton _nextButton;

		protected override int LayoutId => Resource.Layout.MeasurementSelection_view;

		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			// Lookups go through the fragment's View property, not the view parameter.
			var title = View.FindViewById<FenrevioTextView>(Resource.Id.measurementSelection_titleText);
			title.Text = AppStrings.select_measurement_title;

			_metricBox = View.FindViewById<OnboardingMeasurementSelectionBox>(Resource.Id.measurementSelection_metricBox);
			_usStandardBox = View.FindViewById<OnboardingMeasurementSelectionBox>(Resource.Id.measurementSelection_usStandardBox);
			_nextButton = View.FindViewById<FenrevioButton>(Resource.Id.measurementSelection_nextButton);
			_nextButton.Text = AppStrings.next;

			_usStandardBox.Title.Text = AppStrings.measurement_standard;
			_usStandardBox.Subtitle.Text = AppStrings.measurement_standard_unit;
			// These converters are fields so that CleanUp can dispose them; the metric pair below
			// is built with false.
			_usBackgroundConverter = new MeasurementSelectedConverter(View.Context, true);
			_usColorConverter = new MeasurementSelectedTextColorConverter(View.Context, true);

			_metricBox.Title.Text = AppStrings.measurement_metric;
			_metricBox.Subtitle.Text = AppStrings.measurement_metric_unit;
			_metricBackgroundConverter = new MeasurementSelectedConverter(View.Context, false);
			_metricColorConverter = new MeasurementSelectedTextColorConverter(View.Context, false);

			var set = this.CreateBindingSet<MeasurementSelectionView, MeasurementSelectionViewModel>();
			set.Bind(_usStandardBox).For(box => box.Background).To(vm => vm.IsMetric).WithConversion(_usBackgroundConverter);
			// The US box is selected when IsMetric is false. For example, IsMetric true gives the
			// metric box SelectedMeasurement true and this box false.
			set.Bind(_usStandardBox).For(box => box.SelectedMeasurement).To(vm => vm.IsMetric).WithConversion(new NegateBoolValueConverter());
			set.Bind(_usStandardBox).For(MvxBindingHelpers.ClickEvent(_usStandardBox)).To(vm => vm.SelectUSStandardCommand);
			set.Bind(_usStandardBox).For(box => box.TitleTextColor).To(vm => vm.IsMetric).WithConversion(_usColorConverter);
			set.Bind(_usStandardBox).For(box => box.SubtitleTextColor).To(vm => vm.IsMetric).WithConversion(_usColorConverter);
			// No converter here: the metric box's selection equals IsMetric directly.
			set.Bind(_metricBox).For(box => box.SelectedMeasurement).To(vm => vm.IsMetric);
			set.Bind(_metricBox).For(MvxBindingHelpers.ClickEvent(_metricBox)).To(vm => vm.SelectMetricCommand);
			set.Bind(_metricBox).For(box => box.Background).To(vm => vm.IsMetric).WithConversion(_metricBackgroundConverter);
			set.Bind(_metricBox).For(box => box.TitleTextColor).To(vm => vm.IsMetric).WithConversion(_metricColorConverter);
			set.Bind(_metricBox).For(box => box.SubtitleTextColor).To(vm => vm.IsMetric).WithConversion(_metricColorConverter);

			set.Bind(_nextButton).For(MvxBindingHelpers.ClickEvent(_nextButton)).To(vm => vm.NextComamnd);
			set.Apply();
		}

		/// <summary>
		/// The converters are disposed directly, not with DisposeSafe, so CleanUp expects
		/// OnViewCreated to have created them.
		/// </summary>
		protected override void CleanUp()
		{
			_metricBox.DisposeSafe();
			_usStandardBox.DisposeSafe();
			_nextButton.DisposeSafe();
			
			_usStandardBox.DisposeSafe();
			_metricBox.DisposeSafe();

			_usBackgroundConverter.Dispose();
			_metricBackgroundConverter.Dispose();
			_usColorConverter.Dispose();
			_metricColorConverter.Dispose();
		}
	}
}
