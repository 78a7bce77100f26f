/*
 * Shows the in-workout music settings, a toggle for the feed music service and a grid of
 * selectable stations, built from a ViewStub the first time Populate runs. Populate inflates the
 * stub, finds the widgets, sets up the grid and adapter, then binds them all to the view model in
 * one binding set. The switch only follows the model through its binding, so user flips reach the
 * model through FeedFmToggleCheckedChanged instead. CleanUp detaches that handler and releases the
 * toggle, text, list and adapter.
 */
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Core.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Views;
using Wolf.Core;
using Wolf.Core.Music.ViewModels;
using Wolf.Core.Resources;
using PlatformAttribute = Shire.Core.ShireMvx.PlatformAttribute;

namespace Wolf.Android.Music.FeedFm
{
	[Platform(PlatformAttribute.FormFactorType.Undefined, typeof(InWorkoutMusicSettingsViewModel))]
	public class InWorkoutMusicSettingsView : BaseLazyLoadFragment<InWorkoutMusicSettingsViewModel>
	{
		private const int NumberOfColumnsWhenThreeStationsOrMore = 3;
		private const int NumberOfColumnsWhenTwoOrLessStations = 2;

		protected override int LayoutId => Resource.Layout.subview_inworkout_music_settings;

		private FeedFmToggleWidget feedFmToggleWidget;
		private MvxRecyclerView stationList;
		private StationChangerItemAdapter adapter;
		private AppCompatTextView stationTitle;
		private FenrevioTextView trainerSelectStationText;
		/// <summary>
		/// Set by Populate and never reset, so every later Populate call returns early, even after
		/// CleanUp.
		/// </summary>
		private bool isViewInflated;

		public override void Populate()
		{
			if (isViewInflated)
				return;

			isViewInflated = true;

			// A ViewStub is replaced by its layout when inflated, so a second lookup would not
			// find it; the isViewInflated guard keeps this to a single run.
			var allSettings = View.FindViewById<ViewStub>(Resource.Id.stub_allSettings).Inflate();

			var visibilityConverter = new VisibilityGoneValueConverter();

			stationTitle = allSettings.FindViewById<AppCompatTextView>(Resource.Id.inworkoutMusicSettings_title);
			// The title text is set once here, not bound, so it does not follow later model
			// changes.
			stationTitle.Text = AppStrings.feed_fm_radio_stations;

			feedFmToggleWidget = allSettings.FindViewById<FeedFmToggleWidget>(Resource.Id.inworkoutMusicSettings_feedToggle);
			// Removing before adding keeps exactly one subscription of the handler on this switch.
			feedFmToggleWidget.FeedFmToggle.CheckedChange -= FeedFmToggleCheckedChanged;
			feedFmToggleWidget.FeedFmToggle.CheckedChange += FeedFmToggleCheckedChanged;

			trainerSelectStationText = allSettings.FindViewById<FenrevioTextView>(Resource.Id.inworkoutMusicSettings_noStations);
			stationList = allSettings.FindViewById<MvxRecyclerView>(Resource.Id.inworkoutMusicSettings_stations);
			// An adapter left from an earlier setup is reused rather than replaced.
			if (adapter == null)
				adapter = new StationChangerItemAdapter(BindingContext as IMvxAndroidBindingContext);

			// The column count is fixed when the grid is built: 3 stations or more give 3 columns,
			// while 2, 1 or none give 2.
			var layoutManager = new GridLayoutManager(Context,
				ViewModel.Stations.Count > 2 ? NumberOfColumnsWhenThreeStationsOrMore : NumberOfColumnsWhenTwoOrLessStations);

			stationList.SetLayoutManager(layoutManager);

			// add gap between items
			var spacing = Resources.GetDimensionPixelSize(Resource.Dimension.stationSpacing);
			// The same spacing goes on both offsets; the guard means the decoration is added once,
			// since each extra call would add another offset.
			stationList.AddItemDecoration(new Controls.RecyclerDecorations.ItemOffsetDecoration(spacing, spacing));

			stationList.Adapter = adapter as IMvxRecyclerAdapter;

			var set = this.CreateBindingSet<InWorkoutMusicSettingsView, InWorkoutMusicSettingsViewModel>();
			set.Bind(stationList)
				.For(x => x.ItemsSource)
				.To(x => x.Stations);

			set.Bind(stationList)
				.For(x => x.ItemClick)
				.To(x => x.HandleStationSelected);

			set.Bind(feedFmToggleWidget)
				.For(x => x.CurrentState)
				.To(vm => vm.FeedFmMusicState);

			// One-way: the model drives the switch, and switch changes come back only through
			// FeedFmToggleCheckedChanged.
			set.Bind(feedFmToggleWidget.FeedFmToggle)
				.For(x => x.Checked)
				.To(vm => vm.FeedFmEnabledByUser)
				.OneWay();

			set.Bind(stationList)
				.For(x => x.Visibility)
				.To(vm => vm.StationChangerVisible)
				.OneWay().WithConversion(visibilityConverter, null);

			set.Bind(stationTitle)
				.For(x => x.Visibility)
				.To(vm => vm.StationChangerVisible)
				.OneWay().WithConversion(visibilityConverter, null);

			set.Bind(trainerSelectStationText)
				.For(x => x.Visibility)
				.To(vm => vm.TrainerSelectStationTextVisible)
				.WithConversion(visibilityConverter, null)
				.OneWay();

			set.Bind(trainerSelectStationText)
				.For(x => x.Text)
				.To(vm => vm.YoureListeningToTrainerSelectStation)
				.OneWay();

			set.Apply();
		}

		/// <summary>
		/// Runs on every checked change, including those the one-way binding makes. Comparing with
		/// FeedFmEnabledByUser means the command fires only when the switch differs from the model,
		/// such as a user tap to on while the model is off, and not when the binding merely echoes
		/// the model's value.
		/// </summary>
		private void FeedFmToggleCheckedChanged(object sender, System.EventArgs e)
		{
			if (ViewModel == null || feedFmToggleWidget == null)
				return;

			if (ViewModel.FeedFmEnabledByUser.Value != feedFmToggleWidget.FeedFmToggle.Checked)
			{
				ViewModel?.FeedFmToggled?.Execute(feedFmToggleWidget.FeedFmToggle.Checked);
			}

			return;
		}

		/// <summary>
		/// The toggle handler is unhooked before the widget is disposed, and the list's items,
		/// source and adapter are cleared before the list itself is released.
		/// </summary>
		protected override void CleanUp()
		{
			if (feedFmToggleWidget != null)
			{
				feedFmToggleWidget.FeedFmToggle.CheckedChange -= FeedFmToggleCheckedChanged;
				feedFmToggleWidget.DisposeSafe();
				feedFmToggleWidget = null;
			}

			if (trainerSelectStationText != null)
			{
				trainerSelectStationText.Dispose();
				trainerSelectStationText = null;
			}

			if (stationList != null)
			{
				stationList.RemoveAllViews();
				stationList.ItemsSource = null;
				stationList.Adapter = null;
				stationList = stationList.DisposeSafe();
			}

			adapter = adapter.DisposeSafe();
		}
	}
}
