/*
 * Hosts the in-workout map page. OnViewCreated configures the map from its MapMaker with the route
 * style, marker icons and padding from dimension resources, then binds visibility, button images
 * and, on tablets only, button clicks. OnResume attaches the map-loaded, user-update and click
 * handlers, and OnPause detaches them, toggling pageIsActive. When the map reports it has loaded,
 * the page applies the map type, route and zoom, and reapplies the current map view. User placard
 * changes update markers through InWorkoutUserMarker, using the shared userToMarkerMap and the
 * mapIsLoaded and pageIsActive flags. Fullscreen mode slides the map-options container up by the
 * phone header's height.
 */
using Android.Animation;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using fenreVio.Extensions.Android;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platform.Converters;
using Shire.Android.Controls;
using Shire.Android.Converters;
using Shire.Android.Util;
using Shire.Core.Maps;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Wolf.Android.Controls;
using Wolf.Android.Converters.InWorkout;
using Wolf.Android.Util;
using Wolf.Core.Controls;
using Wolf.Core.Services.WorkoutContainer.Pages.UserUpdate;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.InWorkout.Pages;

namespace Wolf.Android.Views.InWorkout.Pages
{
    /// <summary>
    /// Registers a fixed Java class name so Android can create the fragment by name.
    /// </summary>
    [Register("wolf.android.views.inworkout.pages.InWorkoutMapView")]
    public class InWorkoutMapView : MapFragment<InWorkoutMapViewModel>, IInWorkoutPage
    {
        /// <summary>
        /// The MapType setter writes straight to map, so it may only be set after OnViewCreated has
        /// assigned map.
        /// </summary>
        private MapType _mapType = MapType.Default;
        /// <summary>
        /// Set true in OnViewCreated and OnResume and false in OnPause, and passed to every marker
        /// update.
        /// </summary>
        private bool pageIsActive = false;
        /// <summary>
        /// Set once in OnMapIsLoaded and never reset in this class.
        /// </summary>
        private bool mapIsLoaded = false;
        /// <summary>
        /// Shared with InWorkoutUserMarker.UpdateMarker on every update; CleanUp clears it and sets
        /// it to null.
        /// </summary>
        private Dictionary<string, IMarker> userToMarkerMap = new Dictionary<string, IMarker>();
        private View clickRegion;
        private FenrevioTextView streetViewText;
        private LinearLayout streetViewLayout;
        private StreetViewSwitcher streetViewSwitcher;
        private LinearLayout mapViewOptionsContainer;

        protected override int LayoutId => IsTablet ? Resource.Layout.inworkoutmapview_tablet : Resource.Layout.inworkoutmapview;

        /// <summary>
        /// Builds a new list on each read; the container is null until OnViewCreated has found it.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<View> ElementsHiddenFromPauseOverlay => new List<View>() { mapViewOptionsContainer };

        public PhoneInWorkoutHeaderView PhoneHeader { get; set; }
        public bool PageVisible => IsVisible;
        public MapType MapType
        {
            get { return _mapType; }
            set
            {
                _mapType = value;
                map.CurrentMapType = _mapType;
            }
        }

        private MapView _currentMapView;
        private CancellationTokenSource? fullScreenCts;
        /// <summary>
        /// Bound one-way from the view model. UpdateMapView runs only when the value actually
        /// changes.
        /// </summary>
        public MapView CurrentMapView
        {
            get => _currentMapView;
            set
            {
                if (_currentMapView != value)
                {
                    _currentMapView = value;
                    UpdateMapView();
                }
            }
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Only phones host the header fragment in this page.
            if (!ViewModel.IsTablet)
            {
                LoadPhoneHeader();
            }

            var mapMaker = view.FindViewById<MapMaker>(Resource.Id.InworkoutMapView_MapMaker);

            mapContainer = mapMaker.MapView;
            // Forwards the saved state to the map view's own lifecycle before the map is requested
            // from the MapMaker.
            mapContainer.OnCreate(savedInstanceState);
            map = mapMaker.GetMap();
            map.MapMovementAnimates = false;
            map.RouteColor = Core.Controls.Colors.DefaultMapRoute;
            map.RouteLineWidth = 3.125f;
            map.SetStartMarkerIcon(Shire.Android.Util.ImageUtil.DrawableToBytesArr(Resources, Resource.Drawable.runner_gps_nav), 0.5f, 0.4f);
            map.SetEndMarkerIcon(Shire.Android.Util.ImageUtil.DrawableToBytesArr(Resources, Resource.Drawable.icon_marker), 0.5f, 0.4f);

            int modalHeight = (int)Resources.GetDimension(Resource.Dimension.phone_workout_modal_height);

            int clusterHeight = (int)Resources.GetDimension(Resource.Dimension.inworkout_page_modal_height);
            int clusterMargin = (int)Resources.GetDimension(Resource.Dimension.inworkout_page_modal_margin);

            // Tablets add the phone modal height on top of the cluster height. For example, with a
            // modal of 100 px and a cluster of 80 px, tablets get 180 and phones get 80.
            // clusterHeight is also the third argument, and clusterMargin is both the second and
            // the fourth.
            int topPadding = ViewModel.IsTablet ? modalHeight + clusterHeight : clusterHeight;
            map.MapPadding = new MapPadding(topPadding, clusterMargin, clusterHeight, clusterMargin);

            pageIsActive = true;

            clickRegion = View.FindViewById(Resource.Id.inworkoutmapview_clickregion);

            streetViewLayout = View.FindViewById<LinearLayout>(Resource.Id.inworkoutmapview_layout_streetviewimagerynotavailable);
            streetViewText = View.FindViewById<FenrevioTextView>(Resource.Id.inworkoutmapview_streetviewimagerynotavailable);
            streetViewSwitcher = View.FindViewById<StreetViewSwitcher>(Resource.Id.inworkoutmapview_streetviewswitcher);
            // Hands the switcher the view model's street view service before the visibility
            // bindings below can show it.
            streetViewSwitcher.StreetViewService = ViewModel.StreetViewService;

            var bindingSet = this.CreateBindingSet<InWorkoutMapView, InWorkoutMapViewModel>();

            bindingSet.Bind(mapMaker).For(x => x.Visibility).To(vm => vm.CurrentMapView).OneWay().WithConversion(new MapViewVisibilityConverter(MapView.Map | MapView.Satellite), null);
            // Binding to this page's own CurrentMapView property routes view-model changes through
            // its setter, and so through UpdateMapView.
            bindingSet.Bind(this).For(x => x.CurrentMapView).To(vm => vm.CurrentMapView).OneWay();

            mapViewOptionsContainer = View.FindViewById<LinearLayout>(Resource.Id.inworkoutmapview_mapviewoptioncontainer);

            FenrevioImageButton perceivedExertionButton = View.FindViewById<FenrevioImageButton>(Resource.Id.inworkoutmapview_pebutton);
            FenrevioImageButton mapButton = View.FindViewById<FenrevioImageButton>(Resource.Id.inworkoutmapview_mapbutton);
            FenrevioImageButton satelliteButton = View.FindViewById<FenrevioImageButton>(Resource.Id.inworkoutmapview_satellitebutton);
            FenrevioImageButton viewOptionsButton = View.FindViewById<FenrevioImageButton>(Resource.Id.inworkoutmapview_cyclebutton);

            var visibilityGoneValueConverter = new VisibilityGoneValueConverter(invert: false);
            // Tablets wire each option button to a command. Phones get no click bindings, and
            // their buttons' visibility follows IsTablet through the converter.
            if (ViewModel.IsTablet)
            {
                bindingSet.Bind(perceivedExertionButton).For(MvxBindingHelpers.ClickEvent(perceivedExertionButton)).To(vm => vm.DisplayStreetView);
                bindingSet.Bind(mapButton).For(MvxBindingHelpers.ClickEvent(mapButton)).To(vm => vm.DisplayMapView);
                bindingSet.Bind(satelliteButton).For(MvxBindingHelpers.ClickEvent(satelliteButton)).To(vm => vm.DisplaySatelliteView);
                bindingSet.Bind(viewOptionsButton).For(MvxBindingHelpers.ClickEvent(viewOptionsButton)).To(vm => vm.CycleMapViews);
            }
            else
            {
                bindingSet.Bind(perceivedExertionButton).For(v => v.Visibility).To(vm => vm.IsTablet).OneWay().WithConversion(visibilityGoneValueConverter);
                bindingSet.Bind(mapButton).For(v => v.Visibility).To(vm => vm.IsTablet).OneWay().WithConversion(visibilityGoneValueConverter);
                bindingSet.Bind(satelliteButton).For(v => v.Visibility).To(vm => vm.IsTablet).OneWay().WithConversion(visibilityGoneValueConverter);
                bindingSet.Bind(viewOptionsButton).For(v => v.Visibility).To(vm => vm.IsTablet).OneWay().WithConversion(visibilityGoneValueConverter);
            }
            // Each button picks its selected or unselected drawable by comparing
            // CurrentMapViewOption with the option passed to its converter; the exertion button
            // stands for StreetView.
            bindingSet.Bind(perceivedExertionButton).For(x => x.ImageResource).To(vm => vm.CurrentMapViewOption).OneWay()
            .WithConversion(new MapViewButtonSelectionConverter(Resource.Drawable.narrow_pe_unselected, Resource.Drawable.narrow_pe_selected, MapViewOption.StreetView));
            bindingSet.Bind(mapButton).For(x => x.ImageResource).To(vm => vm.CurrentMapViewOption).OneWay()
                .WithConversion(new MapViewButtonSelectionConverter(Resource.Drawable.narrow_map_unselected, Resource.Drawable.narrow_map_selected, MapViewOption.Map));
            bindingSet.Bind(satelliteButton).For(x => x.ImageResource).To(vm => vm.CurrentMapViewOption).OneWay()
                .WithConversion(new MapViewButtonSelectionConverter(Resource.Drawable.narrow_satellite_unselected, Resource.Drawable.narrow_satellite_selected, MapViewOption.Satellite));
            bindingSet.Bind(viewOptionsButton).For(x => x.ImageResource).To(vm => vm.CurrentMapViewOption).OneWay()
                .WithConversion(new MapViewButtonSelectionConverter(Resource.Drawable.narrow_cycle_unselected, Resource.Drawable.narrow_cycle_selected, MapViewOption.next));

            bindingSet.Bind(streetViewSwitcher).For(x => x.Visibility).To(vm => vm.ShowStreetViewImagery).OneWay().WithConversion(visibilityGoneValueConverter);
            bindingSet.Bind(streetViewLayout).For(x => x.Visibility).To(vm => vm.ShowStreetViewImageryNotAvailable).OneWay().WithConversion(visibilityGoneValueConverter);
            bindingSet.Bind(streetViewText).For(x => x.Text).To(vm => vm.StreetViewImageryNotAvailableText).OneWay();

            bindingSet.Apply();
        }

        /// <summary>
        /// Reapplies the stored MapType once the map exists. ConfigureAwait(true) resumes on the
        /// captured context, so the zoom and the map-view update run there too. _currentMapView is
        /// written directly, bypassing the setter's equality check, so UpdateMapView runs even if
        /// the value has not changed since before the load.
        /// </summary>
        private async void OnMapIsLoaded(object sender, MapIsReadyEventArgs e)
        {
            mapIsLoaded = true;
            map.CurrentMapType = MapType;
            await map.SetRoute(ViewModel.Route).ConfigureAwait(true);
            map.SetZoomLevelFromRoute();

            if (ViewModel?.CurrentMapView != null)
            {
                _currentMapView = ViewModel.CurrentMapView.Value;
                UpdateMapView();
            }
        }

        /// <summary>
        /// Only Satellite and Map change the map type; any other value leaves the current type
        /// unchanged.
        /// </summary>
        private void UpdateMapView()
        {
            switch (_currentMapView)
            {
                case MapView.Satellite:
                    MapType = MapType.Satellite;
                    break;
                case MapView.Map:
                    MapType = MapType.Default;
                    break;
            }
        }

        private void SubscribeToUserUpdates()
        {
            // Covers only the placards present at the time of the call; OnResume calls this on
            // each resume.
            foreach (var placard in ViewModel.UserUpdates)
            {
                placard.PropertyChanged += UpdateMarker;
            }
        }

        private void UnsubscribeFromUserUpdates()
        {
            // Must pair with SubscribeToUserUpdates, because -= removes only the handler that was
            // added.
            foreach (var placard in ViewModel.UserUpdates)
            {
                placard.PropertyChanged -= UpdateMarker;
            }
        }

        protected async void UpdateMarker(object sender, PropertyChangedEventArgs e)
        {
            // Runs on a thread-pool thread. It reads mapIsLoaded and pageIsActive when the lambda
            // runs and converts the coach_gps_nav drawable to bytes again on every update.
            await Task.Run(() => InWorkoutUserMarker.UpdateMarker(this.map, sender, e, this.userToMarkerMap, this.mapIsLoaded, this.pageIsActive, Shire.Android.Util.ImageUtil.DrawableToBytesArr(Resources, Resource.Drawable.coach_gps_nav)));
        }

        public void LoadPhoneHeader()
        {
            // Replaces whatever occupies the header container; failures are logged and not
            // rethrown.
            if (PhoneHeader != null)
            {
                try
                {
                    var headerTransaction = FragmentManager.BeginTransaction()
                            .Replace(Resource.Id.inworkoutmapview_header_container, PhoneHeader);
                    headerTransaction.Commit();
                }
                catch (Exception e)
                {
                    global::Android.Util.Log.Error("Workout", "Error loading header in phone workout page", e);
                }
            }
        }

        public void RemovePhoneHeader()
        {
            if (PhoneHeader is not null)
            {
                var headerTransaction = FragmentManager.BeginTransaction()
                        .Remove(PhoneHeader);
                headerTransaction.Commit();
                // Cleared so that a later LoadPhoneHeader does nothing until a new header is
                // assigned.
                PhoneHeader = null;
            }
        }

        private bool _inFullscreenMode;
        public bool InFullscreenMode
        {
            set
            {
                _inFullscreenMode = value;
                // The toggle is started without being awaited; the stored value changes even when
                // ToggleFullscreenMode returns early.
                ToggleFullscreenMode(value);
            }
            get
            {
                return _inFullscreenMode;
            }
        }

        public async Task ToggleFullscreenMode(bool goFullScreen)
        {
            // Returns early if the fragment is not added or the container was not found. Otherwise
            // it cancels any running animation's token before starting a new one.
            if (!IsAdded || mapViewOptionsContainer is null) return;
            fullScreenCts?.Cancel();
            fullScreenCts = new();

            // For example, a modal of 100, an indicator bar of 20 and a shadow offset of 4 give
            // 100 + 20 + 2 × 4 = 128, so fullscreen moves the container to a translationY of -128,
            // and leaving fullscreen moves it back to 0, over 200 ms.
            int phoneHeaderHeight = (int)(Resources.GetDimension(Resource.Dimension.phone_workout_modal_height)
                + Resources.GetDimension(Resource.Dimension.universal_indicatorbar_height)
                + (2 * Resources.GetDimension(Resource.Dimension.universal_shadow_offset)));

            await mapViewOptionsContainer.Animate().TranslationY(goFullScreen ? -phoneHeaderHeight : 0).SetDuration(200).SetInterpolator(new AccelerateDecelerateInterpolator())
                    .StartWithDisposal(fullScreenCts.Token);
        }

        public override void OnResume()
        {
            base.OnResume();
            // Each of these subscriptions is removed in OnPause, so every resume/pause cycle adds
            // and removes exactly one handler per event.
            map.OnMapIsLoaded += OnMapIsLoaded;
            pageIsActive = true;
            SubscribeToUserUpdates();

            // Taps on the click region and on the street view switcher share the same OnClick
            // handler.
            clickRegion.Click += OnClick;
            streetViewSwitcher.Click += OnClick;
        }
        public override void OnPause()
        {
            base.OnPause();
            map.OnMapIsLoaded -= OnMapIsLoaded;
            pageIsActive = false;
            UnsubscribeFromUserUpdates();

            clickRegion.Click -= OnClick;
            streetViewSwitcher.Click -= OnClick;
        }

        protected override void CleanUp()
        {
            base.CleanUp();
            // The null check keeps a repeated CleanUp from throwing after the map has already been
            // set to null.
            if (userToMarkerMap is not null)
            {
                userToMarkerMap.Clear();
                userToMarkerMap = null;
            }
        }

    }
}
