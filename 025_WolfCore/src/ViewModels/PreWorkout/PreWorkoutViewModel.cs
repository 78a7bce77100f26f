/*
 * Backs the screen shown before a workout begins. The first time the view appears, it loads the
 * workout by id and adapts its controls to the attached console. It then picks the pager page
 * types, fills the display values and starts the header-image work. The workout is started later
 * through the start service. Init has to supply the workout id and analytics source first, since
 * loading, closing and starting all read them. Loading runs again on a background task whenever
 * connectivity returns, and a console start request takes the same start path as the start
 * command. Hiding the view disarms the start key and the street-view timer and invalidates the
 * cached banner images. Dispose releases subscriptions and registered child view models.
 */
using Pelrenia.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Input;
using System.Threading.Tasks;

using Akavache;

using fenreVio.Api;
using fenreVio.Api.Gateway;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Google;
using fenreVio.Api.Util;
using fenreVio.Logger;

using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform;

using Shire.Core.Analytics;
using Shire.Core.Wifi;
using Shire.Core.Util;
using Shire.Core.Util.Extensions;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.Extensions;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.FitPro.Console;
using Shire.Core.Services;
using Shire.Core.ShireMvx;
using UnitConversion;
using Shire.Core.WebView;

using Wolf.Core.Analytics;
using Wolf.Core.DisplayModels;
using Wolf.Core.Resources;
using Wolf.Core.Services;
using Wolf.Core.Util;
using Wolf.Core.ViewModels.Dialogs.Progress;
using Wolf.Core.ViewModels.RateWorkout;
using Wolf.Core.ViewModels.Settings;
using Wolf.Core.ViewModels.Favorites;
using Wolf.Core.ViewModels.Dialogs.SimpleConfirmation;

using Plugin.Connectivity.Abstractions;
using Pelrenia.Core.Console;
using Pelrenia.Core.Ble.Service;
using LatLng = fenreVio.Api.Google.LatLng;
using Pelrenia.Core.Util;
using static Pelrenia.Core.ConsoleTypeExtensions;

namespace Wolf.Core.ViewModels.PreWorkout
{
    /// <summary>
    /// Members used here but not declared in this class, such as RequestedWorkout, IsVideoWorkout,
    /// IsMapWorkout, BannerImage and StartWorkoutService, come from the favoritable workout base.
    /// </summary>
    public class PreWorkoutViewModel : BaseFavoritableWorkoutViewModel
    {
        #region Public Classes
        /// <summary>
        /// Navigation parameters for this screen. Init reads only WorkoutId, WorkoutSource and
        /// DashboardIndex, so the other properties change nothing inside this class.
        /// </summary>
        public class NavObject
        {
            public string WorkoutId { get; set; }
            public WorkoutSource WorkoutSource { get; set; }
            public int DashboardIndex { get; set; }
            public string ScheduleId { get; set; }
            public string ProgramId { get; set; }
            public Workout.WorkoutContext WorkoutContext { get; set; } = Workout.WorkoutContext.NONE;
            public string ReferralSource { get; set; }
            public string DeepLink { get; set; }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Street-view banners are numbered from FirstBannerImgIdx up to MaxBannerImages, so 1
        /// through 7, and are swapped every ImageSwapInterval seconds.
        /// </summary>
        private const int FirstBannerImgIdx = 1;
        private const int MaxBannerImages = 7;
        private const int ImageSwapInterval = 5;
        /// <summary>
        /// Filled with a banner number from 1 to 7. OnViewHidden invalidates exactly these seven
        /// keys, so that range must match the wrap-around in DoSwapBannerImageAsync.
        /// </summary>
        private const string BannerKey = "map_workout_banner_image_{0}";

        protected readonly IBleRadioStatusService bleRadioService;
        protected readonly IBlobCache cache;
        protected readonly IPreferenceResolver preferences;

        private readonly IBleConsoleService bleConsoleService;
        private readonly IScreenSaverHandler screenSaverHandler;
        /// <summary>
        /// Emits once for each start attempt that passes every check in DoStartWorkout, just before
        /// the start service is called.
        /// </summary>
        private readonly Subject<object> whenWorkoutStarts = new Subject<object>();

        /// <summary>
        /// Checked by loading, starting and the error dialog, so that work already queued on
        /// background tasks does nothing after Dispose.
        /// </summary>
        private bool isDisposed;
        private string workoutId;
        private AnalyticsSource analyticsSource;
        /// <summary>
        /// Set at the end of LoadWorkoutData from the estimated meters. StartStreetViewImageCycling
        /// splits it into seven equal steps, and the banner fields track which image and distance
        /// come next.
        /// </summary>
        private double totalDistanceEstimate;
        private int nextBannerIdx;
        private double nextBannerDistance;
        private double bannerDistanceInterval;

        /// <summary>
        /// Console start-request subscription. EnableStartKey replaces it, and it is disposed when
        /// the view hides or the object is disposed.
        /// </summary>
        private IDisposable startWorkoutChanged;
        private IDisposable streetImagesSubscriber;
        private readonly RateWorkoutViewModel _rateWorkoutModel;
		#endregion

		#region BaseWorkoutViewModel overrides
        public override string LogTag { get { return "Workout"; } }
        /// <summary>
        /// Returns the id stored by Init, so it is null until Init has run.
        /// </summary>
        protected override string WorkoutId { get { return workoutId; } }
        #endregion

        #region Commands + Events
        public IMvxCommand CloseButtonTapped { get { return new MvxCommand(ClosePreWorkout); } }
        public RateWorkoutViewModel RateWorkoutModel => _rateWorkoutModel;
        
        /// <summary>
        /// Elevation gain shows only when the console reports a positive maximum incline and the
        /// loaded workout has incline controls. For example, a max incline of 15 with incline
        /// controls returns false. A max incline of 0, no console, or no loaded workout returns
        /// true.
        /// </summary>
        [DependsOn(nameof(WorkoutDisplay))]
        public bool ShouldHideElevationGain
        {
            get
            {
                if (localSettings.Console?.ConsoleInfo?.MaxIncline > 0)
                    return !((WorkoutDisplay as INotifyChange<WorkoutDisplayModel>).Value?.Workout.HasControlsFor(fenreVio.Api.DataObjects.Workout.Control.ControlType.Incline) ?? false);

                return true;
            }
        }
        
        public ICommand ShowSettings { get { return new MvxCommand(DoShowSettings); } }
        public IMvxAsyncCommand StartWorkout { get { return new MvxAsyncCommand(DoStartWorkout); } }
        public IObservable<object> WhenWorkoutStarts => whenWorkoutStarts;
        #endregion

        #region Public Properties
        /// <summary>
        /// Each summary property yields an empty string, 0 or false until LoadWorkoutData sets
        /// WorkoutDisplay, and DependsOn re-raises them when it changes.
        /// </summary>
        [DependsOn(nameof(WorkoutDisplay))]
        public string Description { get { return WorkoutDisplay?.Value?.Workout?.Description ?? string.Empty; } }
        [DependsOn(nameof(WorkoutDisplay))]
        public double Distance { get { return WorkoutDisplay?.Value?.Distance?.Value ?? 0; } }
        [DependsOn(nameof(WorkoutDisplay))]
        public string DistanceUnits { get { return WorkoutDisplay?.Value?.DistanceUnits?.Value ?? string.Empty; } }
        [DependsOn(nameof(WorkoutDisplay))]
        public string Duration { get { return WorkoutDisplay?.Value?.Duration?.Value ?? string.Empty; } }
        [DependsOn(nameof(WorkoutDisplay))]
        public double Calories { get { return WorkoutDisplay?.Value?.Calories?.Value ?? 0; } }
        [DependsOn(nameof(WorkoutDisplay))]
        public bool IsTimeWorkout { get { return WorkoutDisplay?.Value?.IsTimeWorkout.Value ?? false; } }
        [DependsOn(nameof(WorkoutDisplay))]
        public int NumRatings { get { return WorkoutDisplay?.Value?.Workout?.Ratings.Count ?? 0; } }
        /// <summary>
        /// Recomputed through SetHeaderLabel on every read.
        /// </summary>
        [DependsOn(nameof(IsVideoWorkout))]
        public string HeaderLabel { get { return SetHeaderLabel(); } }
        [DependsOn(nameof(IsVideoWorkout))]
        public bool HasHeaderLabel { get { return !string.IsNullOrEmpty(HeaderLabel); } }
        /// <summary>
        /// The distance summary is left out when the workout has no distance to show.
        /// </summary>
        [DependsOn(nameof(WorkoutDisplay))]
        public bool ShouldHideDistance { get { return Distance <= 0; } }
        /// <summary>
        /// Set only for map workouts, from the workout's geo path converted to Google LatLng
        /// values. It stays null when any part of that path is missing.
        /// </summary>
        public List<LatLng> Route { get; set; }
        /// <summary>
        /// The favorite button needs both a logged-in user and CloudEnabled.
        /// </summary>
        [DependsOn(nameof(CloudEnabled))] public bool ShowFavoriteBtn { get { return fenrevioApi?.HasLoggedInUser == true && CloudEnabled; } }
        /// <summary>
        /// Stays false while loading and whenever no workout has been loaded.
        /// </summary>
        [DependsOn(nameof(IsLoading))] public bool StartWorkoutEnabled { get { return !IsLoading.Value && RequestedWorkout != null; } }
        [DependsOn(nameof(WorkoutDisplay))] public string Title { get { return WorkoutDisplay?.Value?.Title?.Value ?? string.Empty; } }
        /// <summary>
        /// Reads the equipment from the metadata that LoadAllPreWorkoutData copies from the
        /// workout.
        /// </summary>
        [DependsOn(nameof(VideoWorkoutMetadata))] public List<fenreVio.Api.DataObjects.Workout.VideoWorkoutMetadata.VideoEquipment> VideoEquipment => VideoWorkoutMetadata.Value.Equipment;
        public List<fenreVio.Api.DataObjects.Workout.Control> WorkoutControls { get; set; }
		
        /// <summary>
        /// Holds view models added through RegisterChildVm. Dispose disposes each one and then
        /// empties the list.
        /// </summary>
        private List<BaseViewModel> ChildVms = new List<BaseViewModel>();

        /// <summary>
        /// Page types picked in LoadWorkoutData, in the order map, speed, incline, resistance, and
        /// only those that apply to this workout and console.
        /// </summary>
        public readonly INC<Type[]> PagerTypes = new NC<Type[]>();
        public readonly INC<bool> IsMetric = new NC<bool>();
        public readonly INC<string> EstimatedTime = new NC<string>();
        public readonly INC<WorkoutDisplayModel> WorkoutDisplay = new NC<WorkoutDisplayModel>();
        public readonly INC<double> ElevationGain = new NC<double>();
        public readonly INC<long> CompletedCount = new NC<long>();
        public readonly INC<int?> Level = new NC<int?>();
        public readonly INC<bool> IsLoading = new NC<bool>();
        /// <summary>
        /// Set in LoadWorkoutData when speed comes from a single estimated constant pace rather
        /// than from the workout's controls.
        /// </summary>
        public readonly BooleanCycle WorkoutSpeedByUser = new BooleanCycle(false);
		#endregion

		/// <summary>
		/// bleConsoleService is optional. When it is null on a device that isn't built-in,
		/// PromptForMachineConnectionIfNeeded always treats the machine as not connected.
		/// </summary>
		public PreWorkoutViewModel(ILocalSettings localSettings,
                                   IFeatureFlagManager featureFlagManager,
                                   IPreferenceResolver preferences,
                                   IFenrevioApiService fenrevioApi,
                                   IBleRadioStatusService bleRadioService,
                                   IBlobCacheService cacheService,
                                   IIFitGatewayApiService fenreVioGatewayApi,
                                   IWifiIconService iconService,
                                   IWolfAnalytics analytics,
                                   IScreenSaverHandler screenSaverHandler,
                                   IBleConsoleService bleConsoleService = null)
            : base(localSettings, featureFlagManager, fenrevioApi, fenreVioGatewayApi, iconService)
        {
            // The rating child is created with AllowRating off. LoadWorkoutData later gives it the
            // workout id and the average and user ratings.
            _rateWorkoutModel = new RateWorkoutViewModel(localSettings, fenrevioApi, analytics)
            {
                AllowRating = false
            };

            this.bleRadioService = bleRadioService;
            this.preferences = preferences;
            // Banner images are cached in the LocalMachine cache of the blob cache service.
            cache = cacheService.LocalMachine;
            this.screenSaverHandler = screenSaverHandler;
            this.bleConsoleService = bleConsoleService;

            if (aiq != null)
            {
                // Removing the handler before adding it keeps it attached at most once.
                aiq.ConnectivityChanged -= HandleConnectivityChanged;
                aiq.ConnectivityChanged += HandleConnectivityChanged;
            }
        }

        #region MvxViewModel overrides
        public override void Dispose()
        {
            // The disposed flag is set before teardown, so background loads or starts that arrive
            // later return early. The subscriptions, the lists and the connectivity handler are
            // then released.
            base.Dispose();
            isDisposed = true;
            streetImagesSubscriber?.Dispose();
            _rateWorkoutModel?.Dispose();
            Route?.Clear();
            WorkoutControls?.Clear();
            WorkoutDisplay.Value = null;
            _rateWorkoutModel?.Dispose();
            startWorkoutChanged?.Dispose();
            
            if (aiq != null)
            {
                aiq.ConnectivityChanged -= HandleConnectivityChanged;
            }

            // Child view models belong to this screen once registered, so they are disposed with
            // it.
            foreach (var vm in ChildVms)
            {
                vm?.Dispose();
            }
            ChildVms.Clear();
        }

        public void Init(NavObject nav)
        {
            // Loading, closing and starting all rely on these two values, so Init has to run
            // before the view is shown.
            workoutId = nav.WorkoutId;
            analyticsSource = new AnalyticsSource(nav.WorkoutSource, nav.DashboardIndex);
        }

        private void HandleConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            // Each reconnect reloads everything on a background task, including re-arming the
            // start key and restarting the header-image work.
            if (e.IsConnected)
            {
                Task.Run(LoadAllPreWorkoutData);
            }
        }

        public async override Task OnViewShown()
        {
            await base.OnViewShown();

            // Loading happens only the first time the view is shown; later showings keep the data
            // already loaded, and turn the start key, turned off as the screen was hidden, on again.
            if (viewShownCount > 1)
            {
                EnableStartKey();
                return;
            }

            // Note: we simply set up/proxy the view-model and when the view appropriately lets us know it's shown,
            // then we start doing the actual loading and what-not that involves getting the workout data, etc.
            await Task.Run(LoadAllPreWorkoutData);
        }
        #endregion
        public void ClosePreWorkout()
        {
            // Our given a DrawMap Button is the only source of WorkoutViewModel without a readily available WorkoutId value
            // can use that DrawMap fact to gate rudimentary logic, to avoid needlessly updating our entire codebase with new view-model-nav specs
            if (analyticsSource.Source == WorkoutSource.DrawMap)
            {
                NavigateToDashboardViewModel();
                return;
            }

            DoClose();
        }

        public void RegisterChildVm(BaseViewModel viewModel)
        {
            ChildVms.Add(viewModel);
        }

        #region Private Methods
        /// <summary>
        /// Runs off the UI thread. It reads the unit preference, loads and adapts the workout,
        /// checks compatibility, copies the video and map values, then re-arms the start key. After
        /// that it runs four independent fetches together and picks the header image by workout
        /// kind. Any exception that escapes shows the load error, which closes the screen once it
        /// is dismissed.
        /// </summary>
        private async Task LoadAllPreWorkoutData()
        {
            if (isDisposed)
                return;

            try
            {
                // LoadWorkoutData reads the preference again for its own display model, so both
                // values come from the same source.
                IsMetric.Value = await preferences.IsMetric();

                var workout = await LoadWorkoutData();
                // A null here means LoadWorkoutData has already logged, shown its closing error
                // and cleared IsLoading, so only a trace is added.
                if (workout == null)
                {
                    Log.Trace("Workout", "There was an error loading the workout", null);
                    return;
                }

                // Called with true while loading and with false when starting. Loading stops
                // whenever the check reports a problem.
                if (ShowErrorIfWorkoutIncompatible(true))
                    return;
                
                VideoWorkoutBrightcoveId.Value = workout.BrightcoveVideoId;
                VideoWorkoutMetadata.Value = workout.Metadata;
                IsMapWorkout.Value = workout.IsGoogleMap;
                
                // Reset state for workout start / change workout / lock key start
                EnableStartKey();

                // These four start together and are awaited with WhenAll, so header-image work
                // waits for the slowest. A fault in any of them, other than the completion count,
                // which catches its own errors, is rethrown into the catch below.
                var checkFavoriteTask = CheckIfFavorite();
                var loadCompletionTask = LoadCompletionData();
                var getVidTrainerTask = GetVideoTrainer(workout.Metadata?.TrainerId);
                var updateRatingTask = _rateWorkoutModel.UpdateRatingFromApi();

                // This task ensures that the video workout header image set is given sufficient time to complete
                var awaitableSetHeaderImage = new List<Task>()
                {
                    checkFavoriteTask,
                    loadCompletionTask,
                    getVidTrainerTask,
                    updateRatingTask,
                };
                
                await Task.WhenAll(awaitableSetHeaderImage);

                // Raised after the rating update so that bindings read the refreshed rating
                // values.
                RaisePropertyChanged(nameof(RateWorkoutModel));

                // Map workouts cycle street-view images, video workouts try the video header
                // image, and all others download the workout's own image.
                if (IsMapWorkout?.Value == true)
                {
                    // Set before cycling starts and cleared by the first swap, so the loading
                    // indicator covers only the first image.
                    IsDownloadingBannerImage.Value = true;
                    StartStreetViewImageCycling();
                }
                else if (IsVideoWorkout)
                {
                    await TrySetVideoWorkoutHeaderImage();
                }
                else
                {
                    await LoadBaseImage();
                }
            }
            catch (Exception exc)
            {
                Log.Error("Workout", $"Error loading workout data on pre-workout screen - Workout ID {workoutId}", exc);
                ShowError(AppStrings.pre_workout_load_workout_error, true);
            }
        }

        /// <summary>
        /// Turns the console start key on and replaces any earlier start-request subscription.
        /// Repeated calls from the first load, each reshow and each reconnect therefore leave only
        /// one subscription. Aerobic consoles get no subscription, so their start requests aren't
        /// handled here.
        /// </summary>
        void EnableStartKey()
        {
            if (localSettings.Console != null)
                localSettings.Console.StartKeyEnabled = true;

            startWorkoutChanged?.Dispose();
            startWorkoutChanged = null;
            var isAerobicConsole = localSettings?.Console?.ConsoleInfo?.MachineType.IsAerobicMachine() == true;
            if (!isAerobicConsole)
            {
                // Only requests that turn true while the screen saver is hidden start a workout,
                // and the start runs on a background task.
                this.startWorkoutChanged = localSettings.Console?.WhenStartRequestedChanged
                    .Where(wasRequested => wasRequested && !screenSaverHandler.IsScreenSaverVisible)
                    .Subscribe(_ => Task.Run(() => DoStartWorkout()));
            }
        }

        /// <summary>
        /// Does nothing when the workout has no image URI or none is loaded.
        /// </summary>
        protected async Task LoadBaseImage()
        {
            if (string.IsNullOrEmpty(RequestedWorkout?.ImageUri))
                return;

            await DownloadBannerImage(RequestedWorkout.ImageUri);
        }

        /// <summary>
        /// The start key stays on while a start is underway, so the hide that accompanies starting
        /// doesn't turn it off.
        /// </summary>
        protected override void OnViewHidden()
        {
            base.OnViewHidden();

            // Only set to false if we're not trying to start a workout
            if (!StartWorkoutService.StartingWorkout && localSettings.Console != null)
                localSettings.Console.StartKeyEnabled = false;

            startWorkoutChanged?.Dispose();
            streetImagesSubscriber?.Dispose();

            // Invalidates banner keys 1 through 7, so the next cycle fetches fresh street-view
            // images instead of reusing this workout's.
            for (int i = 1; i <= MaxBannerImages; i++)
            {
                cache.Invalidate(string.Format(BannerKey, i));
            }
        }

		/// <summary>
		/// Failures are only logged. CompletedCount keeps its previous value, and the WhenAll in
		/// LoadAllPreWorkoutData is not aborted.
		/// </summary>
		private async Task LoadCompletionData()
		{
			try
			{
				var response = await Workout.GetCompletedCount(fenrevioApi, workoutId);
				CompletedCount.Value = response.Count;
			}
			catch (Exception e)
			{
				Log.Error("Api", $"Error retrieving completion data for workout id {workoutId}",
								 e.GetBaseException());
			}
		}
        
        /// <summary>
        /// Fetches the workout, cached first and then forced, and adapts it to the console. It
        /// picks pager pages, builds the display model and rating values, and derives the estimated
        /// speed text. On a fetch failure it shows the closing error, clears IsLoading and returns
        /// null. On success, IsLoading is cleared only after PagerTypes is set.
        /// </summary>
        private async Task<fenreVio.Api.DataObjects.Workout> LoadWorkoutData()
        {
            IsLoading.Value = true;

            bool isMetric = await preferences.IsMetric();
            try
            {
                // A software number of 0 is sent when there is no device info.
                RequestedWorkout = await Workout.Get(fenrevioApi, workoutId, deviceInfo?.SoftwareNumber ?? 0);
                if (RequestedWorkout == null)
                {
                    Log.Trace("Workout",
                              "For some reason the workout came back from the Cache null, forcing reload from API",
                              null);

                    RequestedWorkout = await Workout.Get(fenrevioApi, workoutId, deviceInfo?.SoftwareNumber ?? 0, true);

                    // Thrown into the catch below, so a second null is logged and shown like any
                    // other fetch failure.
                    if (RequestedWorkout == null)
                        throw new Exception("The workout from the forced update call is null as well, abandon all hope");
                }
            }
            catch (Exception e)
            {
                Log.Error("Workout", $"Error getting the requested workout on pre-workout screen - Workout ID {workoutId}", e);
                ShowError(AppStrings.pre_workout_load_workout_error, true);
                IsLoading.Value = false;

                return null;
            }
            
            bool isAerobicConsole = localSettings?.Console?.ConsoleInfo?.MachineType.IsAerobicMachine() == true;
            // True for aerobic consoles, map workouts, and workouts that must use estimated pace.
            // It drops the speed page and allows the constant-speed estimate further down.
            bool startConverted = isAerobicConsole || RequestedWorkout.IsGoogleMap || RequestedWorkout.MustUseEstimatedPace();

            // This is so that we can display the speed values, not the resistance values on the UI
            if (isAerobicConsole)
            {
                RequestedWorkout.Controls = RequestedWorkout.ConvertRelativeResistanceControlsToResistance(localSettings.Console.ConsoleInfo);
            }

            RequestedWorkout.ConvertInclineWorkoutToResistanceIfNecessary(localSettings?.Console);

            var pagerTypes = new List<Type>();

            if (RequestedWorkout.IsGoogleMap)
            {
                pagerTypes.Add(typeof(PreWorkoutMapPageViewModel));

                Route = RequestedWorkout.Geo?.Path?.LatLngs?.Select(x => x.ToGoogleLatLng())?.ToList() ?? null;
            }

            if (!startConverted)
                pagerTypes.Add(typeof(PreWorkoutSpeedPageViewModel));

            // The incline page needs a console that can set incline and a workout with incline
            // controls.
            bool deviceSupportsIncline = localSettings?.Console?.ConsoleInfo?.CanSetIncline == true;
            if (deviceSupportsIncline && 
                RequestedWorkout.HasControlsFor(fenreVio.Api.DataObjects.Workout.Control.ControlType.Incline))
                pagerTypes.Add(typeof(PreWorkoutInclinePageViewModel));

            // The resistance page needs a console that can set resistance or gear, plus a workout
            // with resistance, gear or crank controls.
            bool deviceSupportsResistance = localSettings?.Console?.ConsoleInfo?.CanSetResistance == true 
                || localSettings?.Console?.ConsoleInfo?.CanSetGear == true;

            if (deviceSupportsResistance)
                if (RequestedWorkout.HasControlsFor(fenreVio.Api.DataObjects.Workout.Control.ControlType.Resistance) ||
                    RequestedWorkout.HasControlsFor(fenreVio.Api.DataObjects.Workout.Control.ControlType.Gear) ||
                    RequestedWorkout.HasControlsFor(fenreVio.Api.DataObjects.Workout.Control.ControlType.Crank))
                    pagerTypes.Add(typeof(PreWorkoutResistancePageViewModel));

            WorkoutControls = RequestedWorkout.Controls;

            var estimatedStats = await RequestedWorkout.EstimateWorkoutStats(preferences);
            WorkoutDisplay.Value = new WorkoutDisplayModel(RequestedWorkout, estimatedStats, isMetric);
            _rateWorkoutModel.WorkoutId = workoutId;
            // The average is rounded to a whole number with halves going up. For example, 3.5
            // becomes 4 and 2.49 becomes 2, and missing ratings give 0.
            _rateWorkoutModel.AvgWorkoutRating.Value = (double)(int)Math.Round(RequestedWorkout.Ratings?.Average ?? 0, MidpointRounding.AwayFromZero);
            _rateWorkoutModel.UserWorkoutRating.Value = RequestedWorkout.Ratings?.CurrentUser ?? 0;

            bool isRower = localSettings?.Console?.ConsoleInfo?.MachineType.IsRower() ?? false;

            ElevationGain.Value = estimatedStats.ElevationMetersGained;
            // True only for non-rowers when startConverted holds and the estimate has a constant
            // speed.
            WorkoutSpeedByUser.Value = !isRower && startConverted && estimatedStats.ConstantMps != null;

            if (WorkoutSpeedByUser.Value)
            {
                const SpeedUnit DEFAULT_BASE_SPEED_UNIT = SpeedUnit.MetersPerSecond;
                var estimatedTimeUnit = isMetric ? SpeedUnit.KilometersPerHour : SpeedUnit.MilesPerHour;

                // Converts the constant speed from meters per second into the display unit. For
                // example, 2.5 m/s becomes 9 km/h.
                double estimatedSpeed =
                    UnitUtil.Ensure(DEFAULT_BASE_SPEED_UNIT, estimatedTimeUnit, estimatedStats.ConstantMps.Value, 1);
                string estimatedSpeedUnits = isMetric ? AppStrings.kph : AppStrings.mph;

                // EstimatedTime holds the estimated speed text formatted with its kph or mph
                // label.
                EstimatedTime.Value = string.Format(AppStrings.estimated_speed, estimatedSpeed.ToString(),
                                                    estimatedSpeedUnits);
            }

            Level.Value = RequestedWorkout.Difficulty?.Level;
            
            PagerTypes.Value = pagerTypes.ToArray();

            IsLoading.Value = false;

            // Stored last. StartStreetViewImageCycling reads it only after this method has
            // returned.
            totalDistanceEstimate = estimatedStats.Meters;
            return RequestedWorkout;
        }

        private void DoShowSettings()
        {
            // The screen closes after settings are shown.
            ShowViewModel<SettingsViewModel>();
            DoClose();
        }

        /// <summary>
        /// Reached from the start command and from console start requests. Each check returns
        /// early, in order: disposed, connection prompt, still loading, no workout, incompatible,
        /// control preparation failed, console already running.
        /// </summary>
        protected virtual async Task DoStartWorkout()
        {
            if (isDisposed)
                return;

            if (PromptForMachineConnectionIfNeeded())
                return;

            if (IsLoading.Value)
                return;

            if (ShowErrorIfNoWorkout())
                return;

            if (ShowErrorIfWorkoutIncompatible(false))
                return;

            if (!PrepareWorkoutControls(localSettings?.Console))
            {
                return;
            }

            // If the console is already running, a safety-key dialog is shown instead of starting.
            if (localSettings?.Console?.LatestBasicInfo?.CurrentState == ConsoleState.Running)
            {
                var data = new ConfirmationInitializationData(
                    string.Empty,
                    AppStrings.safety_key_begin_workout,
                    null,
                    false,
                    null,
                    string.Empty,
                    AppStrings.ok.ToUpper(),
                    OnConfirmActionTiming.AfterClose
                );
                Mvx.Resolve<IDialogPresenter>().ShowDialog<SimpleConfirmationDialogViewModel>(null, true, data);

                return;
            }
            // Listeners hear of the attempt before the start service runs, even if the start then
            // fails.
            whenWorkoutStarts.OnNext(null);
            var workoutStarted = false;
            try
            {
                workoutStarted = await StartWorkoutService?.DoStartWorkoutFromId(
                                     workoutId,
                                     WaitForConsoleReady,
                                     analyticsSource);
            }
            catch (Exception ex)
            {
                // Errors are only logged. workoutStarted stays false, so the screen stays open.
                Log.Error("Workout", "Exception occurred starting workout", ex);
            }

            if (workoutStarted)
            {
                // After a successful start, any registered web view store is flushed before the
                // screen closes.
                if (Mvx.TryResolve(out IWebViewStore sandbox))
                    sandbox.FlushAll();
                DoClose();
            }
        }

        /// <summary>
        /// Built-in devices never prompt. Other devices prompt unless a BLE console is connected
        /// and reports its info. A true result tells the caller a prompt was shown, so it should
        /// stop.
        /// </summary>
        private bool PromptForMachineConnectionIfNeeded()
        {
            // With the radio on, the scanning dialog is shown; otherwise the user is asked to
            // enable Bluetooth.
            if (!localSettings.IsBuiltIn && (bleConsoleService?.Console?.ConsoleInfo == null ||
                bleConsoleService?.ConnectionState != ConsoleConnectionState.Connected))
            {
                // User is running outside of a built-in: in this scenario they are not currently connected to a console
                if (bleRadioService?.IsBluetoothRadioEnabled() == true)
                    // The radio is enabled, show the body of the BLE Scanning Dialog
                    ShowBleScanningDialog();
                else
                    // The Bluetooth Radio is disabled - prompt user to enable it
                    bleRadioService?.RequestEnableBluetooth(true);

                return true;
            }
            return false;
        }

        private bool ShowErrorIfNoWorkout()
        {
            if (RequestedWorkout == null)
            {
                ShowError(AppStrings.preparing_workout_error, true);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Does nothing after Dispose. With closeAfterDismiss set, confirming the dialog closes the
        /// screen.
        /// </summary>
        private void ShowError(string error, bool closeAfterDismiss = false)
        {
            if (isDisposed)
                return;
            
            ShowSimpleConfirmationDialog(AppStrings.error.ToUpper(),
                                         error,
                                         null,
                                         false,
                                         _ =>
                                         {
                                                 if (closeAfterDismiss)
                                                     DoClose();
                                         },
                                         null,
                                         AppStrings.ok.ToUpper());
        }

        /// <summary>
        /// Adapts the loaded controls to the console just before starting: incline-to-resistance
        /// first, then console-specific conversion, then incline rounding to 0.5 steps. Any
        /// exception returns false. It prompts for the machine if the connection was lost;
        /// otherwise it clears RequestedWorkout and shows the closing error.
        /// </summary>
        private bool PrepareWorkoutControls(FenreVioProConsole console)
        {
            try
            {
                RequestedWorkout.ConvertInclineWorkoutToResistanceIfNecessary(console);

                // first give priority to equipment specific controls and values
                // translate controls to console specs
                RequestedWorkout.ConvertWorkoutControlsForConsole(console);

                // make sure we round incline values to nearest supportable value
                RequestedWorkout.RoundInclineControls(0.5);

                // 3rd party AEC aren't expected to supportthe ControlType.RelativeResistance ControlType, nor are the equivalent of SpmToResistance methods
                if (console?.ConsoleInfo?.MachineType.IsAerobicMachine() == true)
                    RequestedWorkout.Controls = RequestedWorkout.ConvertRelativeResistanceControlsToResistance(console?.ConsoleInfo);

                return true;
            }
            catch (Exception e)
            {
                var workoutId = RequestedWorkout?.Id ?? "(null)";
                Log.Error("Workout", $"Exception preparing to start workout {workoutId}", e);

                // it's possible to exit the dialog and lose your connection
                if (PromptForMachineConnectionIfNeeded())
                    return false;

                // make sure the user knows it didn't work
                RequestedWorkout = null;
                // RequestedWorkout was just cleared, so ShowErrorIfNoWorkout returns true and this
                // returns false.
                return !ShowErrorIfNoWorkout();
            }
        }

        /// <summary>
        /// A video workout takes priority over a map workout, and any other kind gets no label.
        /// </summary>
        private string SetHeaderLabel()
        {
            if (IsVideoWorkout)
                return AppStrings.video.ToUpper();
            if (IsMapWorkout?.Value == true)
                return AppStrings.map.ToUpper();

            return string.Empty;
        }

        /// <summary>
        /// Restarts at image 1 and distance 0, with steps of total distance divided by 7. For
        /// example, 14,000 m gives 2,000 m steps, so fetches happen at 0, 2,000 and so on up to
        /// 12,000 m. The timer fires at once and then every 5 seconds.
        /// </summary>
        protected void StartStreetViewImageCycling()
        {
            nextBannerIdx = FirstBannerImgIdx;
            nextBannerDistance = 0;
            bannerDistanceInterval = totalDistanceEstimate / MaxBannerImages;

            streetImagesSubscriber?.Dispose();
            streetImagesSubscriber = Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(ImageSwapInterval))
                    .SubscribeAsync(x => Task.Run(DoSwapBannerImageAsync));
        }

        private async Task DoSwapBannerImageAsync()
        {
            // The cache is keyed by banner number. The fetch, and so the distance advance, runs
            // only on a cache miss, and fetched images expire after one day.
            var streetImageBytes = await cache.GetOrFetchObject(string.Format(BannerKey, nextBannerIdx),
                                                                () => FetchNextBannerImageAsync(),
                                                                DateTime.Now.AddDays(1));

            async Task<byte[]> FetchNextBannerImageAsync()
            {
                var bytes = await LoadStreetViewImage(nextBannerDistance);
                nextBannerDistance += bannerDistanceInterval;
                return bytes;
            }

            BannerImage.Value = streetImageBytes;

            // Wraps from 7 back to 1. After a full pass all seven keys are cached, so later swaps
            // reuse them without fetching.
            nextBannerIdx++;
            if (nextBannerIdx > MaxBannerImages)
                nextBannerIdx = FirstBannerImgIdx;
            IsDownloadingBannerImage.Value = false;
        }
        #endregion
    }
}
