/*
 * Builds the phone in-workout music settings panel the first time Populate runs. Populate inflates
 * a view stub and wires a toggle widget and a horizontal station list to the view model through
 * bindings. It then scrolls the list to the current station. While the list scrolls, a progress
 * bar tracks how far it has moved. A posted check hides that bar when the last station already
 * fits on screen. CleanUp unhooks the handlers, then clears and disposes the list, toggle and
 * adapter.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.ExtensionMethods;
using MvvmCross.Droid.Support.V7.RecyclerView;
using Shire.Android.Converters;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls.InWorkout;
using Wolf.Android.Controls.RecyclerDecorations;
using Wolf.Android.Views;
using Wolf.Core.Music.ViewModels;

namespace Wolf.Android.Music.FeedFm.Phone {
  [Platform(PlatformAttribute.FormFactorType.Phone, typeof(InWorkoutMusicSettingsViewModel))]
  public class PhoneInWorkoutMusicSettingsView
    : BaseLazyLoadFragment<InWorkoutMusicSettingsViewModel> {

    /// <summary>
    /// Pixel sizes read from resources in Populate; ScrollToOffset uses them to centre the current
    /// station.
    /// </summary>
    private int stationChangerMargin;
    private int stationChangerButtonSize;
    private int bonusPadding;

    /// <summary>
    /// Set before the stub is inflated so later Populate calls return early; a second inflate would
    /// find no stub in the view.
    /// </summary>
    private bool isViewInflated;

    private FeedFmToggleWidget feedFmToggleWidget;
    private MvxRecyclerView stationList;
    private StationChangerItemAdapterPhone adapter;
    private LinearLayoutManager layoutManager;
    private ProgressBar progressBar;

    protected override int LayoutId => Resource.Layout.PhoneInWorkoutMusicSettings;

    public override void Populate() {
      if ( isViewInflated ) {
        return;
      }

      isViewInflated = true;

      var view = View.FindViewById<ViewStub>(Resource.Id.InWorkoutMusicSettingsStub)
        .Inflate();

      // Read here rather than in a field initializer because Context is only usable once the
      // fragment's view exists.
      stationChangerMargin = Context.Resources.GetDimensionPixelSize(
        Resource.Dimension.inworkout_music_item_station_margin);
      stationChangerButtonSize = Context.Resources.GetDimensionPixelSize(
        Resource.Dimension.inworkout_music_item_station_image_size);

      var visibilityInvisibleValueConverter = new VisibilityInvisibleValueConverter();

      feedFmToggleWidget = view.FindViewById<FeedFmToggleWidget>(Resource.Id.FeedFmToggle);
      // Removing before adding keeps a single subscription however often this code runs.
      feedFmToggleWidget.FeedFmToggle.CheckedChange -= FeedFmToggleOnClick;
      feedFmToggleWidget.FeedFmToggle.CheckedChange += FeedFmToggleOnClick;

      progressBar = view.FindViewById<ProgressBar>(Resource.Id.TrainerModeListProgress);
      stationList = view.FindViewById<MvxRecyclerView>(Resource.Id.TrainerModeList);

      // The adapter is reused if it already exists; it is built on this fragment's binding context
      // so item bindings resolve against the same view model.
      if ( adapter == null ) {
        adapter = new StationChangerItemAdapterPhone(BindingContext as IMvxAndroidBindingContext);
      }

      layoutManager = new LinearLayoutManager(Context, LinearLayoutManager.Horizontal, false);
      stationList.SetLayoutManager(layoutManager);

      var horizontalMargin = Resources.GetDimensionPixelSize(
        Resource.Dimension.inworkout_music_item_station_horizontal_margin);
      // The same horizontal margin is passed for both sides of every station item.
      stationList.AddItemDecoration(new ItemOffsetDecoration(horizontalMargin, horizontalMargin));

      stationList.Adapter = adapter;

      // Checked is bound one way, so a tap never writes straight into FeedFmEnabledByUser;
      // FeedFmToggleOnClick sends the change through the command. The list and the progress bar
      // both follow StationChangerVisible, so the scroll indicator shows and hides with the list.
      this.CreateBindingSet<PhoneInWorkoutMusicSettingsView, InWorkoutMusicSettingsViewModel>()
        .Bind(stationList)
        .For(x => x.ItemsSource)
        .To(x => x.Stations)
        .Bind(stationList)
        .For(x => x.ItemClick)
        .To(x => x.HandleStationSelected)
        .Bind(feedFmToggleWidget)
        .For(x => x.CurrentState)
        .To(vm => vm.FeedFmMusicState)
        .Bind(feedFmToggleWidget.FeedFmToggle)
        .For(x => x.Checked)
        .To(vm => vm.FeedFmEnabledByUser)
        .OneWay()
        .Bind(stationList)
        .For(x => x.Visibility)
        .To(vm => vm.StationChangerVisible)
        .OneWay()
        .WithConversion(visibilityInvisibleValueConverter)
        .Bind(progressBar)
        .For(x => x.Visibility)
        .To(vm => vm.StationChangerVisible)
        .OneWay()
        .WithConversion(visibilityInvisibleValueConverter)
        .Apply();

      stationList.ScrollChange -= StationListOnScrollChange;
      stationList.ScrollChange += StationListOnScrollChange;

      // Posted so the check runs after the list has laid out its items; the null checks cover a
      // CleanUp that runs before the posted action.
      stationList.Post(() => {
        if ( adapter != null && stationList != null ) {
          HideScrollBarIfUnneeded();
        }
      });
      // Runs right after the bindings are applied, so ItemsSource and CurrentState come from the
      // bound Stations and CurrentStation.
      ScrollToStation();
    }

    private int StationChangerOffset => stationList.ComputeHorizontalScrollOffset();
    /// <summary>
    /// Total scroll width minus the screen width, e.g. range 2000 on a 1080 px screen gives 920.
    /// </summary>
    private int StationChangerMaximumOffset =>
      stationList.ComputeHorizontalScrollRange() - Resources.DisplayMetrics.WidthPixels;

    private void StationListOnScrollChange(object sender, View.ScrollChangeEventArgs e) {
      int maximumOffset = StationChangerMaximumOffset;
      // Guards the division below; a zero range leaves the bar as it is.
      if ( maximumOffset == 0 ) {
        return;
      }

      // Offset as a percent of the maximum, kept within 1 to 100, e.g. offset 460 of 920 gives 50;
      // a negative maximum also clamps to 1.
      progressBar.Progress = Math.Clamp(
        value: StationChangerOffset * 100 / maximumOffset,
        min: 1,
        max: 100);
    }

    /// <summary>
    /// Left inset that puts a station item in the middle of the screen, e.g. (1080 - 200 - 40) / 2
    /// = 420 px.
    /// </summary>
    private int ScrollToOffset =>
      (Resources.DisplayMetrics.WidthPixels -
       stationChangerButtonSize - stationChangerMargin) / 2;

    private void ScrollToStation() {
      layoutManager.ScrollToPositionWithOffset(
        stationList.ItemsSource.GetPosition(ViewModel.CurrentStation),
        ScrollToOffset);
    }

    private void HideScrollBarIfUnneeded() {
      // True while the last item is not fully on screen; with an empty adapter both sides are -1,
      // so the bar is hidden.
      bool hasStationOffRight = layoutManager.FindLastCompletelyVisibleItemPosition()
                                < adapter.ItemCount - 1;

      if ( !hasStationOffRight ) {
        progressBar.Visibility = ViewStates.Invisible;
      }
    }

    /// <summary>
    /// CheckedChange also fires when the binding sets Checked, so the command runs only when the
    /// switch differs from the view model's value.
    /// </summary>
    private void FeedFmToggleOnClick(object sender, EventArgs e) {
      if ( ViewModel == null || feedFmToggleWidget == null ) {
        return;
      }

      if ( ViewModel.FeedFmEnabledByUser.Value
           != feedFmToggleWidget.FeedFmToggle.Checked ) {
        ViewModel?.FeedFmToggled?.Execute(feedFmToggleWidget.FeedFmToggle.Checked);
      }
    }

    /// <summary>
    /// Handlers are removed before disposal and fields are nulled so a late posted action or event
    /// finds nothing to touch.
    /// </summary>
    protected override void CleanUp() {
      if ( feedFmToggleWidget != null ) {
        feedFmToggleWidget.FeedFmToggle.CheckedChange -= FeedFmToggleOnClick;
        feedFmToggleWidget.DisposeSafe();
        feedFmToggleWidget = null;
      }

      if ( stationList != null ) {
        stationList.RemoveAllViews();
        // ItemsSource and Adapter are cleared first so the list drops its references before it and
        // the adapter are disposed.
        stationList.ItemsSource = null;
        stationList.Adapter = null;
        stationList.ScrollChange -= StationListOnScrollChange;
        stationList = stationList.DisposeSafe();
      }

      adapter = adapter.DisposeSafe();
    }
  }
}
