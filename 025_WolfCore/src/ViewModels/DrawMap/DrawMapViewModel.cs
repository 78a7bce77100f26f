/*
 * Backs a screen where the user draws a running route on a map, searches for places and saves the
 * route as a workout. The view edits RoutePoints; RouteUpdated then runs three background tasks
 * side by side: one asks the elevation service for workout controls and elevation, one downloads a
 * street view image of the last point, and one reverse-geocodes the first point into a title.
 * Typing in the search box starts a debounced place autocomplete, and picking a prediction moves
 * MapCenter to it. OnViewShown must run before the speed buttons are used, because it loads
 * IsMetric, the start speed and the speed limits, all in the user's unit. Saving serializes the
 * controls and points to JSON and opens the save screen with them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MathNet.Numerics;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform.Core;
using Newtonsoft.Json;
using Shire.Core;
using Shire.Core.Maps;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.ShireMvx;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using UnitConversion;
using fenreVio.Api.DataObjects;
using static fenreVio.Api.DataObjects.StreetViewPoints;
using static fenreVio.Api.DataObjects.Workout;
using fenreVio.Api.Google;
using fenreVio.Api.Google.Elevations;
using fenreVio.Logger;
using fenreVio.Collections;
using fenreVio.Api.Gateway;
using Shire.Core.Services.Maps;
using Shire.Core.Services;
using Shire.Core.Wifi;
using fenreVio.Api;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Util;
using MvvmCross.Plugins.Location;
using Pelrenia.Core.Util.Calories;
using Control = fenreVio.Api.DataObjects.Workout.Control;
using LatLng = fenreVio.Api.Google.LatLng;

namespace Wolf.Core.ViewModels.DrawMap {
    /// <summary>
    /// Notifying values (the INC, NCList and BooleanCycle fields) are bound by the view; the
    /// properties tagged DependsOn name the values they are computed from.
    /// </summary>
    public class DrawMapViewModel : MainToolbarViewModel {
        public override string LogTag => nameof(DrawMapViewModel);

        /// <summary>
        /// Set by the view; while this or the width is below 1, BeginStreetViewImageFetch requests
        /// no image.
        /// </summary>
        public int StreetViewImageHeight { get; set; }

        public int StreetViewImageWidth { get; set; }

        /// <summary>
        /// Set once in the constructor: the current-location button is offered only when the
        /// console is not built in.
        /// </summary>
        public bool ShowCurrentLocationFab { get; private set; }

        [DependsOn(nameof(WorkoutControls))]
        public double AverageGrade {
            get {
                // No controls, or none that is a non-NaN incline, give a grade of 0.
                if(WorkoutControls.Value == null || WorkoutControls.Value.Count == 0) {
                    return 0;
                }
                // Average over nullable doubles gives null for an empty sequence, hence the ?? 0.
                // For example, incline controls 2, 4 and NaN average to 3, and speed controls are
                // ignored.
                return WorkoutControls.Value.Where(x => x.Type == fenreVio.Api.DataObjects.Workout.Control.ControlType.Incline && !double.IsNaN(x.Value)).Average(x => (double?)x.Value) ?? 0;
            }
        }

        [DependsOn(nameof(RoutePoints), nameof(WorkoutSpeed), nameof(WorkoutControls))]
        public double CaloriesBurned {
            get {
                // SecondsToComplete and MetersPerSecond bring distance and speed into the formula;
                // weightInKgs stays at its default until OnViewShown loads the user's weight.
                return CalorieFormulas.Running(weightInKgs, SecondsToComplete, MetersPerSecond, AverageGrade, null);
            }
        }

        /// <summary>
        /// True only when the route has two or more points and its ends are at least 1.5 m apart,
        /// so a route that already ends where it started can't be closed again.
        /// </summary>
        [DependsOn(nameof(RoutePoints))]
        public bool CloseLoopEnabled => RoutePoints.Value.CountSafe() >= 2 && LatLngExtensions.IsAtLeastXMetersAway(RoutePoints.Value.First(), RoutePoints.Value.Last(), 1.5);

        /// <summary>
        /// Result without a forced mode: 0 points gives Small (SmallSearch when search results
        /// exist), 1 point gives Large, 2 or more give Sidebar. A forced Small keeps the
        /// Small/SmallSearch choice whatever the route; any other forced mode gives Large below two
        /// points and Sidebar from two on.
        /// </summary>
        [DependsOn(nameof(RoutePoints), nameof(ForcedToolboxMode), nameof(SearchResults))]
        public ToolBoxMode CurrentToolBoxMode {
            get {
                if(ForcedToolboxMode.Value.HasValue) {
                    if(ForcedToolboxMode.Value.Value == ToolBoxMode.Small) {
                        if(SearchResults.Value.CountSafe() > 0)
                            return ToolBoxMode.SmallSearch;
                        return ToolBoxMode.Small;
                    }
                    //if it's any other toolbox mode, but we don't have two points, we need a large toolbox
                    if(RoutePoints.Value.CountSafe() < 2)
                        return ToolBoxMode.Large;
                    return ToolBoxMode.Sidebar;
                }
                //in here, forced toolbox mode is null
                if(RoutePoints.Value.CountSafe() == 0) {
                    if(SearchResults.Value.CountSafe() > 0)
                        return ToolBoxMode.SmallSearch;
                    return ToolBoxMode.Small;
                }
                if(RoutePoints.Value.CountSafe() == 1)
                    return ToolBoxMode.Large;
                return ToolBoxMode.Sidebar;
            }
        }

        /// <summary>
        /// Set true when the location watcher reports a refused permission; reset each time a new
        /// location request starts.
        /// </summary>
        public readonly INC<bool> LocationNotAuthorizedError;

        /// <summary>
        /// Moved by a famous start location, a chosen search result or the user's current location.
        /// </summary>
        public readonly INC<LatLng> MapCenter;

        /// <summary>
        /// Pairs of (distance travelled, elevation) from CalculateInclineChartPoints; OnViewShown
        /// picks a famous start location only while this is empty.
        /// </summary>
        public readonly INCList<Tuple<double, double>> RouteElevationPoints;

        /// <summary>
        /// The drawn route in order; each change runs RouteUpdated and re-reads every property that
        /// depends on it.
        /// </summary>
        public readonly INCList<LatLng> RoutePoints;

        /// <summary>
        /// Set after the save screen opens; OnViewShown clears it again.
        /// </summary>
        public readonly BooleanCycle SaveScreenShown = new BooleanCycle(false);

        [DependsOn(nameof(RoutePoints))]
        public double TotalDistance => RoutePoints.Value.CountSafe() < 2 ? 0 : Polyline.PolylineMeters(RoutePoints.Value);

        [DependsOn(nameof(RoutePoints), nameof(IsMetric))]
        public double DisplayedDistanceMeters {
            get {
                // Despite the name, the result is in kilometers when IsMetric is set and in miles
                // otherwise, matching RouteDistanceLabelText.
                return IsMetric.Value ? UnitConversion.UnitUtil.EnsureKilometers(UnitConversion.DistanceUnit.Meters, TotalDistance, 1) : UnitConversion.UnitUtil.EnsureMiles(UnitConversion.DistanceUnit.Meters, TotalDistance, 1);
            }
        }

        /// <summary>
        /// VerticalGain is converted from meters to feet for imperial users, then rounded to whole
        /// units: 100 m shows as 328 ft.
        /// </summary>
        [DependsOn(nameof(VerticalGain), nameof(IsMetric))]
        public double DisplayedVerticalGain => Math.Round(IsMetric.Value ? VerticalGain.Value : UnitConversion.UnitUtil.EnsureFeet(UnitConversion.DistanceUnit.Meters, VerticalGain.Value), 0);

        /// <summary>The captions of the route's elevation gain and distance, with the units they are shown in.</summary>
        [DependsOn(nameof(IsMetric))]
        public string ElevationGainLabelText => $"{AppStrings.elevation_gain} ({(IsMetric.Value ? AppStrings.m : AppStrings.ft)})";

        [DependsOn(nameof(IsMetric))]
        public string RouteDistanceLabelText => $"{AppStrings.route_distance} ({(IsMetric.Value ? AppStrings.km : AppStrings.mi)})";

        /// <summary>The search box holds text (its clear button shows), and the command that empties it.</summary>
        [DependsOn(nameof(SearchText))]
        public bool HasSearchValue => !string.IsNullOrEmpty(SearchText.Value);

        /// <summary>
        /// Emptying SearchText still runs HandleSearchTextChanged; the type-ahead search clears the
        /// results and GetPlacesPredictions returns null for blank text without a message, so the
        /// list stays empty.
        /// </summary>
        public ICommand ClearSearchText => new MvxCommand(() => SearchText.Value = string.Empty);

        [DependsOn(nameof(WorkoutMetricsError), nameof(WorkoutMetricsLoading))]
        public bool InclineChartsVisible => !WorkoutMetricsError.Value && !WorkoutMetricsLoading.Value;

        [DependsOn(nameof(WorkoutSpeed), nameof(IsMetric))]
        public double MetersPerSecond => UnitConversion.UnitUtil.EnsureMps(IsMetric.Value ? UnitConversion.SpeedUnit.KMH : UnitConversion.SpeedUnit.MPH, WorkoutSpeed.Value);

        [DependsOn(nameof(RoutePoints))]
        public bool OutAndBackEnabled => RoutePoints.Value.CountSafe() >= 2 && LatLngExtensions.IsAtLeastXMetersAway(RoutePoints.Value.First(), RoutePoints.Value.Last(), 1.5);

        [DependsOn(nameof(RoutePoints), nameof(WorkoutSpeed))]
        public double SecondsToComplete {
            get {
                // The AlmostEqual checks keep the division off a zero distance or speed; 5000 m at
                // 2.5 m/s gives 2000 s, and either value near 0 gives 0.
                return !Precision.AlmostEqual(TotalDistance, 0, 3) && !Precision.AlmostEqual(MetersPerSecond, 0, 3) ? TotalDistance / MetersPerSecond : 0;
            }
        }

        [DependsOn(nameof(StreetViewImageLoading), nameof(StreetViewImageAtLastPoint))]
        public bool StreetViewContainerExpanded => !StreetViewImageLoading.Value && StreetViewImageAtLastPoint.Value != null;

        [DependsOn(nameof(StreetViewImageLoading), nameof(StreetViewImageAtLastPoint))]
        public bool StreetViewUnavailableTextVisible => !StreetViewImageLoading.Value && StreetViewImageAtLastPoint.Value == null;

        /// <summary>
        /// Null while loading, when the download fails or is empty, and when the image is judged
        /// gray in BeginStreetViewImageFetch.
        /// </summary>
        public readonly INC<byte[]> StreetViewImageAtLastPoint;

        public readonly INC<bool> StreetViewImageLoading;

        /// <summary>
        /// Taken from the elevation service result; DisplayedVerticalGain treats it as meters.
        /// </summary>
        public readonly INC<double> VerticalGain;

        /// <summary>
        /// Starts as Hybrid; changed only through DoToggleViewMode.
        /// </summary>
        public readonly INC<MapType> ViewMode;

        /// <summary>
        /// Replaced as a whole after each successful calculation, with inclines rounded to steps of
        /// 0.5.
        /// </summary>
        public readonly INCList<Control> WorkoutControls;

        public readonly INC<bool> WorkoutMetricsError;

        public readonly INC<bool> WorkoutMetricsLoading;

        /// <summary>
        /// In the user's unit; OnViewShown sets it from the console's estimate, and the speed
        /// buttons move it by 0.5 within minimumSpeed and maximumSpeed.
        /// </summary>
        public readonly INC<double> WorkoutSpeed;

        [DependsOn(nameof(RoutePoints))]
        public bool UndoEnabled => RoutePoints.Value.CountSafe() > 0;

        [DependsOn(nameof(WorkoutControls))]
        public bool SaveEnabled => WorkoutControls.Value.CountSafe() > 0;

        /// <summary>
        /// Text of a short message for the user, such as a failed search or location lookup.
        /// </summary>
        public readonly INC<string> MsgToUser;

        public readonly INC<bool> IsMetric = new NC<bool>();

        /// <summary>
        /// Each command getter here builds a new command object every time the view reads it.
        /// </summary>
        public ICommand BackButtonTapped {
            get {
                return new MvxCommand(DoBackButtonTap);
            }
        }

        public ICommand CenterMapAtSearchResult {
            get {
                return new MvxAsyncCommand<object>(DoCenterMapAtSearchResult);
            }
        }

        public ICommand CurrentLocationButtonTapped {
            get {
                return new MvxCommand(FindUserCurrentLocation);
            }
        }

        public ICommand MapBuilderToolsButtonTapped {
            get {
                return new MvxCommand(DoMapBuilderToolsButtonTap);
            }
        }

        public ICommand SaveWorkoutButtonTapped {
            get {
                return new MvxCommand(DoSaveWorkoutButtonTap);
            }
        }

        public ICommand SearchButtonTapped {
            get {
                return new MvxCommand(DoSearchButtonTap);
            }
        }

        public ICommand SpeedDecrementButtonTapped {
            get {
                return new MvxCommand(DoSpeedDecrementButtonTap);
            }
        }

        public ICommand SpeedIncrementButtonTapped {
            get {
                return new MvxCommand(DoSpeedIncrementButtonTap);
            }
        }

        /// <summary>
        /// The toggle commands flip their BooleanCycle through SwitchValue.
        /// </summary>
        public ICommand ToggleFabMenu {
            get {
                return new MvxCommand(FABMenuIsOpen.SwitchValue);
            }
        }

        public ICommand ToggleInclineChartExpanded {
            get {
                return new MvxCommand(InclineChartExpanded.SwitchValue);
            }
        }

        public ICommand ToggleSidebarOpened {
            get {
                return new MvxCommand(SidebarToolBoxOpen.SwitchValue);
            }
        }

        /// <summary>
        /// The view passes the chosen MapType as the command parameter.
        /// </summary>
        public ICommand ToggleViewMode {
            get {
                return new MvxCommand<MapType>(DoToggleViewMode);
            }
        }

        /// <summary>
        /// Run when the user submits the search text, as opposed to the type-ahead search started
        /// by each text change.
        /// </summary>
        public ICommand SearchCurrentText {
            get {
                return new MvxAsyncCommand(DoSearchCurrentText);
            }
        }

        public ICommand SearchBoxFocused {
            get {
                return new MvxCommand(OnSearchBoxFocused);
            }
        }

        public ICommand SearchBoxBlurred {
            get {
                return new MvxCommand(OnSearchBoxBlur);
            }
        }

        /// <summary>
        /// Defaults of 20 and -5 hold until SetMinMaxSpeedsAndIncline finds console info to replace
        /// them.
        /// </summary>
        public double MaxIncline {
            get;
            private set;
        } = 20;

        public double MinIncline {
            get;
            private set;
        } = -5;

        /// <summary>
        /// Default weight, used in CaloriesBurned until OnViewShown reads the user's weight from
        /// preferences.
        /// </summary>
        private double weightInKgs = 83.91;

        /// <summary>
        /// Start positions, each with the text put in the search box, used when the screen opens
        /// without a route.
        /// </summary>
        private readonly List<Tuple<LatLng, string>> famousLocations = new List<Tuple<LatLng, string>> {
                    new Tuple<LatLng, string>(new LatLng(40.7828647, -73.9675438), "Central Park, New York"),
                    new Tuple<LatLng, string>(new LatLng(13.4124693, 103.864797), "Angkor Wat, Cambodia"),
                    new Tuple<LatLng, string>(new LatLng(51.50107, -0.12617), "London, UK"),
                    new Tuple<LatLng, string>(new LatLng(-33.921265, 18.379222), "Cape Town, South Africa"),
                    new Tuple<LatLng, string>(new LatLng(48.8568595, 2.2937839), "Paris, France"),
                    new Tuple<LatLng, string>(new LatLng(20.62854, -87.067661), "Playa del Carmen, Mexico"),
                    new Tuple<LatLng, string>(new LatLng(37.80833, -122.475721), "San Francisco, California"),
                   };

        /// <summary>
        /// Keeps a second submitted search from starting while one is running.
        /// </summary>
        public readonly INC<bool> CurrentTextSearching = new NC<bool>();

        /// <summary>
        /// Closed again by the current-location and view-mode actions.
        /// </summary>
        public readonly BooleanCycle FABMenuIsOpen = new BooleanCycle(false);

        /// <summary>
        /// Null until the user taps the search or map-tools button; CurrentToolBoxMode reads it
        /// first.
        /// </summary>
        public readonly INC<ToolBoxMode?> ForcedToolboxMode = new NC<ToolBoxMode?>(null);

        public readonly BooleanCycle InclineChartExpanded = new BooleanCycle(true);

        public readonly INCList<PlaceAutoComplete.Prediction> SearchResults = new NCList<PlaceAutoComplete.Prediction>(new List<PlaceAutoComplete.Prediction>());

        public readonly INC<string> SearchText;

        public readonly BooleanCycle SidebarToolBoxOpen = new BooleanCycle(true);

        public readonly BooleanCycle SnapToRoadToggled = new BooleanCycle(true);

        public readonly INC<bool> SearchInputFieldFocused = new NC<bool>();

        /// <summary>
        /// Each base mode is its own bit, and an alias equals its base value, so a comparison with
        /// Small also matches NoSearchShowList and SearchBar. CurrentToolBoxMode returns only
        /// Small, SmallSearch, Large and Sidebar.
        /// </summary>
        public enum ToolBoxMode {
            Small = 1 << 0,
            Large = 1 << 1,
            Sidebar = 1 << 2,
            SmallSearch = 1 << 3,
            // the names the views of the newer version give these modes (each shows the same toolboxes)
            NoSearchShowList = Small,
            NoSearchShowListHasItems = SmallSearch,
            ShowAll = Large,
            ShowNothing = Sidebar,
            FullSideBox = 1 << 4,
            NoSearchShowListSingleItem = 1 << 5,
            SearchBar = Small,
            SectionDraw = Large,
            TrackEdit = Sidebar
        }

        /// <summary>
        /// Set by the back and map-tools buttons before they act.
        /// </summary>
        public readonly BooleanCycle ForceEndEditing = new BooleanCycle(false);

        /// <summary>
        /// True while only the search bar shows (the map tools are closed); the view tints its
        /// map-tools button when UpdateMapToolsTintColor is raised.
        /// </summary>
        public readonly INC<bool> IsMapToolsHidden = new NC<bool>(true);

        /// <summary>
        /// Raised only when IsMapToolsHidden actually flips, in HandleToolBoxModeChanged.
        /// </summary>
        private readonly MvxInteraction<object> updateMapToolsTintColor = new MvxInteraction<object>();
        public IMvxInteraction<object> UpdateMapToolsTintColor => updateMapToolsTintColor;

        /// <summary>
        /// Raised when the location permission was refused; the view asks for it and, granted,
        /// calls ContinueFindUserCurrentLocation.
        /// </summary>
        private readonly MvxInteraction<object> askLocation = new MvxInteraction<object>();
        public IMvxInteraction<object> AskLocation => askLocation;

        /// <summary>
        /// Called by the view after the user grants the location permission; it starts the lookup
        /// again from the top.
        /// </summary>
        public void ContinueFindUserCurrentLocation() => FindUserCurrentLocation();

        [DependsOn(nameof(CurrentToolBoxMode))]
        private void HandleToolBoxModeChanged() {
            // Only the two small modes count as hidden; the value and the tint event change only
            // on a real transition, so repeated mode updates don't tint again.
            var hidden = CurrentToolBoxMode == ToolBoxMode.Small || CurrentToolBoxMode == ToolBoxMode.SmallSearch;
            if(IsMapToolsHidden.Value != hidden) {
                IsMapToolsHidden.Value = hidden;
                updateMapToolsTintColor.Raise(null);
            }
        }

        private readonly IMvxLocationWatcher locationWatcher;

        private readonly IGoogleApiService googleApi;

        private readonly IIFitGatewayApiService fenreVioGatewayApi;

        private readonly IElevationGainWorkoutControlService elevationGainWorkoutControlService;

        private readonly IPreferenceResolver preferences;

        private readonly IMvxMainThreadDispatcher dispatch;

        /// <summary>
        /// Every notifying value is created here with its start value, so all bound fields are
        /// non-null once construction ends.
        /// </summary>
        public DrawMapViewModel(ILocalSettings localSettings, IGoogleApiService googleApi, IIFitGatewayApiService fenreVioGatewayApi, IMvxLocationWatcher locationWatcher, IElevationGainWorkoutControlService elevationGainWorkoutControlService, IPreferenceResolver preferences, IMvxMainThreadDispatcher dispatch, IFenrevioApiService fenrevioApi, IWifiIconService iconService, IFeatureFlagManager featureFlagManager) : base(localSettings, featureFlagManager, ToolbarMode.DrawMap, fenrevioApi, iconService) {
            this.locationWatcher = locationWatcher;
            this.googleApi = googleApi;
            this.fenreVioGatewayApi = fenreVioGatewayApi;
            this.elevationGainWorkoutControlService = elevationGainWorkoutControlService;
            this.preferences = preferences;
            this.dispatch = dispatch;

            // Built-in consoles hide the current-location button.
            this.ShowCurrentLocationFab = !localSettings.IsBuiltIn;

            MapCenter = new NC<LatLng>();
            RoutePoints = new NCList<LatLng>(new List<LatLng>());
            RouteElevationPoints = new NCList<Tuple<double, double>>(new List<Tuple<double, double>>());
            VerticalGain = new NC<double>(0);
            WorkoutControls = new NCList<Control>(new List<Control>());
            WorkoutMetricsError = new NC<bool>();
            WorkoutMetricsLoading = new NC<bool>();
            WorkoutSpeed = new NC<double>();
            MsgToUser = new NC<string>();
            StreetViewImageLoading = new NC<bool>();
            StreetViewImageAtLastPoint = new NC<byte[]>(null);
            LocationNotAuthorizedError = new NC<bool>();
            ViewMode = new NC<MapType>(MapType.Hybrid);
            SearchText = new NC<string>();
        }

        /// <summary>
        /// Both lists are emptied after the base class has been disposed.
        /// </summary>
        public override void Dispose() {
            base.Dispose();

            SearchResults.Value.Clear();
            WorkoutControls.Value.Clear();
        }

        /// <summary>
        /// The setup runs on a background thread after the start button is registered. IsMetric
        /// must be loaded first, because the speed estimate and SetMinMaxSpeedsAndIncline both read
        /// it.
        /// </summary>
        public override async Task OnViewShown() {
            await base.OnViewShown();
            RegisterForStartButton();
            await Task.Run(async () => {
                SaveScreenShown.SetFalse();
                IsMetric.Value = await preferences.IsMetric();
                weightInKgs = await preferences.UserWeightKgs();

                WorkoutSpeed.Value = preferences.ConsoleType.EstimateWorkoutSpeed(IsMetric.Value);

                // Only when no elevation chart exists yet. Setting SearchText here also starts a
                // type-ahead search for the place name, since disregardSearchTextUpdate is not
                // set.
                if(RouteElevationPoints.Value.Count <= 0) {
                    Tuple<LatLng, string> famousLocation = GetRandomFamousLocation();
                    MapCenter.Value = famousLocation.Item1;
                    SearchText.Value = famousLocation.Item2;
                }
                SetMinMaxSpeedsAndIncline();
            });
        }

        /// <summary>
        /// Each call makes its own Random; with seven entries the index is 0 to 6.
        /// </summary>
        private Tuple<LatLng, string/*location name*/> GetRandomFamousLocation() {
            Random random = new Random();
            int index = random.Next(0, famousLocations.Count); //Inclusive 0 to Count-1
            return this.famousLocations[index];
        }

        /// <summary>
        /// The watcher is stopped on the first fix, so one lookup yields one map move; the position
        /// is cached in localSettings for the next FindUserCurrentLocation.
        /// </summary>
        private void OnLocationFound(MvxGeoLocation location) {
            this.locationWatcher.Stop();
            this.localSettings.CurrentLocation = new LatLng(location.Coordinates.Latitude, location.Coordinates.Longitude);
            this.SetMapLocation();
        }

        /// <summary>
        /// A refused permission sets the error flag and raises AskLocation so the view can ask
        /// again; any other error only shows a message.
        /// </summary>
        private void OnLocationError(MvxLocationError error) {
            this.locationWatcher.Stop();
            if(error.Code == MvxLocationErrorCode.PermissionDenied) {
                this.MsgToUser.Value = AppStrings.no_gps;
                this.LocationNotAuthorizedError.Value = true;
                this.askLocation.Raise(null);
            }
            else {
                this.MsgToUser.Value = AppStrings.no_location;
            }
        }

        /// <summary>
        /// Step for the speed buttons, in km/h or mph as IsMetric says.
        /// </summary>
        private const double SpeedStepAmount = 0.5;

        /// <summary>
        /// Both 0 until SetMinMaxSpeedsAndIncline sets them in the user's unit.
        /// </summary>
        private double minimumSpeed;
        private double maximumSpeed;

        /// <summary>
        /// From reverse-geocoding the first route point; passed to the save screen.
        /// </summary>
        private string workoutTitle;

        /// <summary>
        /// Without console info the limits are estimates: 2–20 km/h or 1–12 mph. With console info
        /// the console's km/h limits are used, converted to mph for imperial users.
        /// </summary>
        private void SetMinMaxSpeedsAndIncline() {
            bool isEstimation = this.localSettings?.Console?.ConsoleInfo == null;
            if(this.IsMetric.Value) {
                this.minimumSpeed = isEstimation ? 2 : this.localSettings.Console.ConsoleInfo.MinKph;
                this.maximumSpeed = isEstimation ? 20 : this.localSettings.Console.ConsoleInfo.MaxKph;
            }
            else {
                this.minimumSpeed = isEstimation ? 1 : UnitUtil.EnsureMph(SpeedUnit.KMH, this.localSettings.Console.ConsoleInfo.MinKph);
                this.maximumSpeed = isEstimation ? 12 : UnitUtil.EnsureMph(SpeedUnit.KMH, this.localSettings.Console.ConsoleInfo.MaxKph);
            }
            double speedMultiple = 2;
            // The minimum rounds up to the next half unit: 1.2 becomes ceil(2.4)/2 = 1.5, and 1.61
            // becomes ceil(3.22)/2 = 2.
            this.minimumSpeed = Math.Ceiling(this.minimumSpeed * speedMultiple) / speedMultiple;
            // The maximum rounds to the nearest whole unit (12.43 becomes 12), and the minimum is
            // never below 1.
            this.maximumSpeed = Math.Round(this.maximumSpeed);
            if(this.minimumSpeed < 1) this.minimumSpeed = 1;

            // Incline limits change only with real console info; estimates keep 20 and -5.
            if(!isEstimation) {
                // set the minimum and maximum incline
                var minIncline = this.localSettings?.Console?.ConsoleInfo?.MinIncline ?? 0;
                var maxIncline = this.localSettings?.Console?.ConsoleInfo?.MaxIncline ?? 0;
                // A minimum above the maximum is pulled down to it: min 6, max 3 gives both 3.
                if(minIncline > maxIncline)
                    minIncline = maxIncline;
                this.MaxIncline = maxIncline;
                this.MinIncline = minIncline;

                // raise events for bindings
                base.RaisePropertyChanged(nameof(MaxIncline));
                base.RaisePropertyChanged(nameof(MinIncline));
            }
        }

        /// <summary>
        /// A cached known location centers the map at once; otherwise the watcher is started,
        /// unless it is already running.
        /// </summary>
        private void FindUserCurrentLocation() {
            this.FABMenuIsOpen.Value = false;
            if(this.localSettings.CurrentLocation == null || this.localSettings.CurrentLocation.IsUnknown) {
                if(this.locationWatcher.Started) {
                    this.MsgToUser.Value = AppStrings.already_getting_location;
                }
                else {
                    this.LocationNotAuthorizedError.Value = false;
                    this.dispatch.RequestMainThreadAction(() => { // all location updates must happen on main thread because you don't want multiple updates coming in, in weird orders
                        this.locationWatcher.Start(new MvxLocationOptions(), location => {
                            this.OnLocationFound(location);
                        }, error => {
                            this.OnLocationError(error);
                        });
                    });
                }
                // On this path the map moves later, in OnLocationFound.
                return;
            }
            this.SetMapLocation();
        }

        private void SetMapLocation() {
            this.MapCenter.Value = this.localSettings.CurrentLocation;
        }

        /// <summary>
        /// Editing is ended before the dialog; DoClose runs only if the user confirms.
        /// </summary>
        private void DoBackButtonTap() {
            this.ForceEndEditing.SetTrue();
            this.ShowSimpleConfirmationDialog(AppStrings.exit_draw_maps_title.ToUpper(), AppStrings.exit_draw_map_description, this.DoClose);
        }

        private void DoToggleViewMode(MapType viewMode) {
            this.ViewMode.Value = viewMode;
            this.FABMenuIsOpen.Value = false;
        }

        /// <summary>
        /// CurrentToolBoxMode turns this forced Large into Sidebar once the route has two or more
        /// points.
        /// </summary>
        private void DoMapBuilderToolsButtonTap() {
            this.ForceEndEditing.SetTrue();
            this.ForcedToolboxMode.Value = ToolBoxMode.Large;
        }

        /// <summary>
        /// Moves the search off the calling thread.
        /// </summary>
        private async Task DoSearchCurrentText() {
            await Task.Run(DoSearchCurrentTextAsync);
        }

        private async Task DoSearchCurrentTextAsync() {
            if(this.CurrentTextSearching.Value) return;
            this.CurrentTextSearching.Value = true;
            // When no predictions come back, First throws on the null or empty list and the catch
            // only logs it; finally still closes the result list and clears the flag.
            List<PlaceAutoComplete.Prediction> places = await this.GetPlacesPredictions(this.SearchText.Value);
            try {
                await this.DoCenterMapAtSearchResultAsync(places.First());
            }
            catch(Exception e) {
                fenreVio.Logger.Log.Trace("DrawMap", "Exception thrown centering map on search result " + e.Message);
            }
            finally {
                this.OnSearchBoxBlur();
                this.CurrentTextSearching.Value = false;
            }
        }

        private void DoSearchButtonTap() {
            // A forced Small shows Small or SmallSearch whatever the route.
            this.ForcedToolboxMode.Value = ToolBoxMode.Small;
        }

        /// <summary>
        /// Set before a value of SearchText is set in code so that the next change handler skips
        /// its search; the handler clears it again either way.
        /// </summary>
        bool disregardSearchTextUpdate;

        [DependsOn(nameof(SearchText))]
        private async void HandleSearchTextChanged() {
            if(!disregardSearchTextUpdate) {
                await Task.Run(this.PerformPlacesSearch);
            }
            disregardSearchTextUpdate = false;
        }

        /// <summary>
        /// With shouldNotify false the message is dropped, so type-ahead searches fail quietly.
        /// </summary>
        private void NotifyUser(string msg, bool shouldNotify = true) {
            if(shouldNotify) {
                this.MsgToUser.Value = msg;
            }
        }

        /// <summary>
        /// Returns the predictions only on an OK status; blank text, no results, other statuses and
        /// exceptions all give null, with a message when shouldNotifyUser is set.
        /// </summary>
        private async Task<List<PlaceAutoComplete.Prediction>> GetPlacesPredictions(string search, bool shouldNotifyUser = true) {
            try {
                if(string.IsNullOrWhiteSpace(this.SearchText.Value)) {
                    this.NotifyUser(AppStrings.drawmap_no_results_toast, shouldNotifyUser);
                    return null;
                }
                PlaceAutoComplete data = await PlaceAutoComplete.Get(this.googleApi, search);
                switch(data.Status) {
                case BaseGoogleDataObject.ResponseStatusType.OK:
                    return data.Predictions;
                case BaseGoogleDataObject.ResponseStatusType.ZERO_RESULTS:
                    this.NotifyUser(AppStrings.no_location, shouldNotifyUser);
                    break;
                default:
                    this.NotifyUser(AppStrings.no_location, shouldNotifyUser);
                    fenreVio.Logger.Log.Trace("DrawMap", "Searching for " + search + " returned with status " + data.Status);
                    break;
                }
            }
            catch(Exception e) {
                this.NotifyUser(AppStrings.no_location, shouldNotifyUser);
                fenreVio.Logger.Log.Trace("DrawMap", "Searching for " + search + " threw exception " + e.Message + " StackTrace: " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Holds the source of the newest type-ahead search; each new search cancels the previous
        /// one.
        /// </summary>
        private CancellationTokenSource placesCancelationTokenSource;

        /// <summary>
        /// Waits 500 ms and then reports whether a newer search has cancelled this token in the
        /// meantime.
        /// </summary>
        private async Task<bool> AdditionalInputWasGiven(CancellationToken token) {
            await Task.Delay(500);
            return token.IsCancellationRequested;
        }

        /// <summary>
        /// Debounces typing. For example, "Par" then "Pari" within 500 ms: the second call cancels
        /// the first token, so the first returns after its wait and only "Pari" is queried. Results
        /// are cleared at once and filled only on success.
        /// </summary>
        private async Task PerformPlacesSearch() {
            this.SearchResults.Value = new List<PlaceAutoComplete.Prediction>();
            if(this.placesCancelationTokenSource != null) {
                this.placesCancelationTokenSource.Cancel();
            }
            this.placesCancelationTokenSource = new CancellationTokenSource();

            if(await this.AdditionalInputWasGiven(this.placesCancelationTokenSource.Token)) {
                return;
            }

            var predictions = await this.GetPlacesPredictions(this.SearchText.Value, false);
            if(predictions != null) {
                this.SearchResults.Value = predictions;
            }
        }

        private void OnSearchBoxFocused() {
            this.SearchInputFieldFocused.Value = true;
            this.SearchText.Value = this.SearchText.Value;
        }

        /// <summary>
        /// Losing focus also empties the result list.
        /// </summary>
        private void OnSearchBoxBlur() {
            this.SearchInputFieldFocused.Value = false;
            this.SearchResults.Value = new List<PlaceAutoComplete.Prediction>();
        }

        /// <summary>
        /// Example: 2.2 − 0.5 = 1.7, but with a minimum of 2 the speed stays 2. Rounding to one
        /// decimal drops floating-point drift, and the controls are recalculated for the new speed
        /// without waiting for the result.
        /// </summary>
        private void DoSpeedDecrementButtonTap() {
            double newSpeed = this.WorkoutSpeed.Value - SpeedStepAmount;
            if(newSpeed < this.minimumSpeed) newSpeed = this.minimumSpeed;
            this.WorkoutSpeed.Value = Math.Round(newSpeed, 1);
            this.UpdateWorkoutControls();
        }

        /// <summary>
        /// Mirror of the decrement: the speed stops at maximumSpeed.
        /// </summary>
        private void DoSpeedIncrementButtonTap() {
            double newSpeed = this.WorkoutSpeed.Value + SpeedStepAmount;
            if(newSpeed > this.maximumSpeed) newSpeed = this.maximumSpeed;
            this.WorkoutSpeed.Value = Math.Round(newSpeed, 1);
            this.UpdateWorkoutControls();
        }

        /// <summary>
        /// The three updates run side by side, each reading RoutePoints, and the method finishes
        /// when all of them have.
        /// </summary>
        [DependsOn(nameof(RoutePoints))]
        private async Task RouteUpdated() {
            await Task.Run(async () => {
                Task updateControlsTask = this.UpdateWorkoutControls();
                Task streetViewTask = this.BeginStreetViewImageFetch();
                Task titleTask = this.UpdateWorkoutTitle();

                await Task.WhenAll(new List<Task> { updateControlsTask, streetViewTask, titleTask });
            });
        }

        /// <summary>
        /// Reverse-geocodes the first point; no point or an exception gives an empty title, and a
        /// null geocode gives null.
        /// </summary>
        private async Task UpdateWorkoutTitle() {
            LatLng first = this.RoutePoints.Value.FirstOrDefault();
            if (first != null) {
                try {
                    fenreVio.Api.Google.Geocode geocode = await Geocode.ReverseGet(this.googleApi, first.ToString());
                    this.workoutTitle = geocode != null ? geocode.Results[0].ToWorkoutTitle() : null;
                    return;
                }
                catch(Exception e) {
                    fenreVio.Logger.Log.Trace("DrawMap", $"Error getting reverse Geocode on draw map - {e.GetBaseException()}");
                }
            }
            this.workoutTitle = "";
        }

        /// <summary>
        /// The old image is cleared first, so a stale image never shows for the new last point.
        /// </summary>
        private async Task BeginStreetViewImageFetch() {
            //wipe existing image and flag the process began
            this.StreetViewImageAtLastPoint.Value = null;

            // Without a size from the view, loading is ended at once.
            if(this.StreetViewImageWidth < 1 || this.StreetViewImageHeight < 1) {
                fenreVio.Logger.Log.Trace("DrawMap", "StreetViewImageWidth or StreetViewImageHeight is not set, so the street view image request is cancelled.");
                this.StreetViewImageLoading.Value = false;
                return;
            }

            this.StreetViewImageLoading.Value = true;

            //the street view dimensions are based off what the last camera was configured to.
            IList<LatLng> points = this.RoutePoints.Value;
            int pointCount = points.Count;

            if(pointCount == 0) {
                this.StreetViewImageLoading.Value = false;
                return;
            }

            // The image is taken at the last point drawn.
            LatLng lastPoint = points[pointCount - 1];

            //the heading for the street view image should be toward the last point vs. the second last.
            double heading = 0;
            // A single point has no direction, so a heading of 180 is used; otherwise the heading
            // runs from the second-to-last point toward the last.
            if(pointCount == 1) {
                heading = 180;
            }
            else {
                heading = LatLngExtensions.GetHeadingDegrees(points[pointCount - 2], lastPoint);
            }

            Point point = new Point {
                Lat = lastPoint.Lat,
                Lng = lastPoint.Lng,
                Heading = heading,
            };

            byte[] imageBytes = null;
            try {
                imageBytes = await point.GetImage(fenreVioGatewayApi, this.StreetViewImageWidth, this.StreetViewImageHeight);
            }
            catch(Exception ex) {
                fenreVio.Logger.Log.Error("DrawMap", $"Error downloading street view image for ({point.Lat},{point.Lng})", ex);
                imageBytes = null;
            }

            // A failed or empty download leaves no image and ends loading.
            if(imageBytes == null || imageBytes.Length < 1) {
                this.StreetViewImageAtLastPoint.Value = null;
                this.StreetViewImageLoading.Value = false;
                return;
            }

            // Small files count as gray and are not shown. For 640×480 = 307200 pixels the limit
            // is ceil(0.016 × 307200 + 4096) = 9012 bytes, so any image below that size is
            // dropped.
            int pixels = this.StreetViewImageWidth * this.StreetViewImageHeight;
            int grayImageDataCeiling = (int)Math.Ceiling((0.016 * pixels) + 4096);
            bool imageIsGray = imageBytes.Length < grayImageDataCeiling;

            this.StreetViewImageAtLastPoint.Value = imageIsGray ? null : imageBytes;
            this.StreetViewImageLoading.Value = false;
        }

        /// <summary>
        /// Fewer than two points change nothing here, so the previous controls and chart remain.
        /// </summary>
        private async Task UpdateWorkoutControls() {
            if(this.RoutePoints.Value.Count >= 2) {
                this.WorkoutMetricsError.Value = false;
                this.WorkoutMetricsLoading.Value = true;

                // The service is given the speed in m/s, whichever unit the user chose.
                var currentSpeed = this.IsMetric.Value
                    ? UnitUtil.EnsureMps(SpeedUnit.KMH, WorkoutSpeed.Value)
                    : UnitUtil.EnsureMps(SpeedUnit.MPH, WorkoutSpeed.Value);
                // ToList gives the service its own list, apart from RoutePoints.
                ElevationGainWorkoutControlResult result = await this.elevationGainWorkoutControlService.CalculateElevationGainAndWorkoutControls(this.RoutePoints.Value.ToList(), this.IsMetric.Value, currentSpeed);
                // A null result sets the error flag and keeps the previous controls, gain and
                // chart.
                this.WorkoutMetricsError.Value = result == null;
                if(result != null) {
                    var workout = new Workout() {
                        Controls = result.WorkoutControls.ToList(),
                    };
                    workout.RoundInclineControls(0.5);
                    this.WorkoutControls.Value = workout.Controls;
                    this.VerticalGain.Value = result.ElevationGain;
                    //ElevationResults have exact same points but location includes elevation, the graph's x axis = distance traveled since it's mapping distance to elevation
                    this.RouteElevationPoints.Value = this.CalculateInclineChartPoints(result.ElevationResults);
                }
                // Loading ends on both success and failure, which re-shows the charts through
                // InclineChartsVisible.
                this.WorkoutMetricsLoading.Value = false;
            }
        }

        //this is helpful to do on the xamarin side more because we can square off wherever the incline chart's top is as needed
        private IList<Tuple<double/*distance traveled*/, double/*elevation*/>> CalculateInclineChartPoints(IList<ElevationResults> elevations) {
            List<Tuple<double, double>> points = new List<Tuple<double, double>>();
            if(elevations != null && elevations.Count > 0) {
                //initial starting point
                points.Add(new Tuple<double, double>(0, elevations.First().Elevation));
                double currentDistanceTraveled = 0;
                for(int i = 1; i < elevations.Count; i++) {
                    ElevationResults previous = elevations[i - 1];
                    ElevationResults current = elevations[i];
                    currentDistanceTraveled += current.Location.GetDistanceTo(previous.Location);
                    points.Add(new Tuple<double, double>(currentDistanceTraveled, current.Elevation));
                }
            }
            return points;
        }

        /// <summary>
        /// The controls are copied before rounding so WorkoutControls is left as it is; controls
        /// and route points go to the save screen as JSON together with the title.
        /// </summary>
        private void DoSaveWorkoutButtonTap() {
            var controls = new List<Control>(this.WorkoutControls.Value);
            var workout = new Workout { Controls = controls };
            workout.RoundInclineControls(0.5);
            var jsonControls = JsonConvert.SerializeObject(workout.Controls);
            var jsonLatLng = JsonConvert.SerializeObject(this.RoutePoints.Value);
            var param = new SaveDrawMapViewModel.NavObject {
                WorkoutTitle = this.workoutTitle,
                JsonControls = jsonControls,
                JsonLatLng = jsonLatLng,
            };
            this.ShowViewModel<DrawMapViewModel>(param, ShireViewParams.ChildView<SaveDrawMapViewModel>());
            this.SaveScreenShown.SetTrue();
        }

        /// <summary>
        /// The view passes the selected list item; it is cast to a prediction and handled on a
        /// background thread.
        /// </summary>
        private async Task DoCenterMapAtSearchResult(object item) {
            var selectedAutocomplete = item as PlaceAutoComplete.Prediction;
            await Task.Run(() => this.DoCenterMapAtSearchResultAsync(selectedAutocomplete));
        }

        /// <summary>
        /// disregardSearchTextUpdate is set before SearchText, so showing the chosen description
        /// does not start another autocomplete search. The map stays where it is if no location is
        /// found.
        /// </summary>
        private async Task DoCenterMapAtSearchResultAsync(PlaceAutoComplete.Prediction prediction) {
            this.disregardSearchTextUpdate = true;
            this.SearchText.Value = prediction.Description;
            this.SearchInputFieldFocused.Value = false;
            this.SearchResults.Value = new List<PlaceAutoComplete.Prediction>();
            LatLng location = await this.GetLatLngForPlaceId(prediction.PlaceId);
            if(location != null) {
                this.MapCenter.Value = location;
            }
        }

        /// <summary>
        /// Null when the lookup throws or when any part of the result is missing.
        /// </summary>
        private async Task<LatLng> GetLatLngForPlaceId(string placeId) {
            LatLng location = null;
            try {
                Geocode geocode = await Geocode.ReverseGetByPlaceId(this.googleApi, placeId);
                Geocode.GeocodeResults geocodeResult = geocode?.Results?.FirstOrDefault();
                location = geocodeResult?.Geometry?.Location;
            }
            catch(Exception e) {
                fenreVio.Logger.Log.Trace("DrawMap", "Exception thrown when getting reversed GeoCode by PlaceID " + e.Message);
            }
            return location;
        }

    }
}
