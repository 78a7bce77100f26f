/*
 * Drives the in-workout map page by choosing which of the street-view, map and satellite views is
 * shown and exposing bindable flags and text for the street-view imagery state. The constructor
 * reads the route, user updates and street-view service from the workout container, subscribes to
 * the service's image-available, image-not-available and error streams and to network state
 * changes, then calls InitMapView to apply the saved view option. Each display command saves the
 * chosen option to local settings and goes through MapCycleTimerUpdate, which in Cycle mode
 * advances the view and arms a one-shot timer that calls it again. Every subscription is released
 * in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using fenreVio.Api.DataObjects;
using fenreVio.Api.Google;
using fenreVio.Logger;
using MvvmCross.Core.ViewModels;
using MvvmCross.FieldBinding;
using MvvmCross.Platform.Core;
using Shire.Core.FitPro.Equipment.DataObjects;
using Shire.Core.PropertyDependency.Attributes;
using Shire.Core.Services.StreetView;
using Wolf.Core.Resources;
using Shire.Core.Util.Extensions;
using Shire.Core.Wifi;
using Wolf.Core.Services;
using Wolf.Core.Services.WorkoutContainer.Pages.UserUpdate;
using LatLng = fenreVio.Api.Google.LatLng;
using Shire.Core.Util;
using Pelrenia.Core.Util;

namespace Wolf.Core.ViewModels.InWorkout.Pages
{
    public class InWorkoutMapViewModel : InWorkoutPageViewModel
    {
        /// <summary>
        /// Seconds each view stays on screen in Cycle mode before MapCycleTimerUpdate advances to
        /// the next one.
        /// </summary>
        private const int MapCycleDelaySec = 15;
        /// <summary>
        /// Index into enabledCycleMapViews of the view last shown while cycling; DoCycleMapViews
        /// resets it to -1 so the first advance lands on index 0.
        /// </summary>
        private int currentMapCycleIndex;

        /// <summary>
        /// Views the cycle steps through, built by InitMapView from the MapCycleViews flags;
        /// InitMapView never leaves it empty, which keeps the modulo in MapCycleTimerUpdate valid.
        /// </summary>
        private List<MapView> enabledCycleMapViews;
        protected IMvxMainThreadDispatcher mainThreadDispatcher;
        public readonly IStreetViewService StreetViewService;

        private IObservable<long> mapCycleTimer;
        private IDisposable mapCycleTimerSubscription;

        private IDisposable streetViewNotAvailable;
        private IDisposable streetViewAvailable;
        private IDisposable streetViewImageErrorOccurred;
        private IDisposable wifiStateSub;

        /// <summary>
        /// This will be set to true after the bad connection alert is displayed to the user, so that the we never 
        /// display the dialog a second time
        /// </summary>
        private bool badConnectionDialogShown;

        /// <summary>
        /// The date we last saw a successful StreetView image. Set to <see cref="DateTime.MinValue"/> if no images are 
        /// loaded yet
        /// </summary>
        private DateTime lastSuccessfulImage = DateTime.MinValue;

        /// <summary>
        /// The view actually on screen, which can differ from CurrentMapViewOption when the option
        /// is Cycle.
        /// </summary>
        public readonly INC<MapView> CurrentMapView = new NC<MapView>(MapView.StreetView);
        public readonly INC<MapViewOption> CurrentMapViewOption = new NC<MapViewOption>(MapViewOption.StreetView);
        /// <summary>
        /// Starts true and goes false once the street-view service reports either an image or no
        /// image at the current distance.
        /// </summary>
        public readonly INC<bool> IsWaitingForStreetView = new NC<bool>(true);
        public readonly INC<bool> IsStreetViewImageryAvailable = new NC<bool>(false);

        public List<LatLng> Route { get; set; }

        public List<IUserPositionUpdate> UserUpdates { get; set; }

        public ICommand DisplayStreetView
        {
            // Each read of the property builds a new command around the matching private display
            // method; the same holds for the three commands below.
            get { return new MvxCommand(DoDisplayStreetViewMapView); }
        }

        public ICommand DisplayMapView
        {
            get { return new MvxCommand(DoDisplayMapMapView); }
        }

        public ICommand DisplaySatelliteView
        {
            get { return new MvxCommand(DoDisplaySatelliteMapView); }
        }

        public ICommand CycleMapViews
        {
            get { return new MvxCommand(DoCycleMapViews); }
        }

        /// <summary>
        /// True only once the service has answered, imagery exists, and street view is the current
        /// view.
        /// </summary>
        [DependsOn(nameof(CurrentMapView), nameof(IsWaitingForStreetView), nameof(IsStreetViewImageryAvailable))]
        public bool ShowStreetViewImagery => !IsWaitingForStreetView.Value && IsStreetViewImageryAvailable.Value &&
                                             CurrentMapView.Value == MapView.StreetView;

        /// <summary>
        /// Shows the placeholder on the street-view page while still waiting or when the service
        /// reported no imagery.
        /// </summary>
        [DependsOn(nameof(CurrentMapView), nameof(IsStreetViewImageryAvailable), nameof(IsWaitingForStreetView))]
        public bool ShowStreetViewImageryNotAvailable
            =>
                CurrentMapView.Value == MapView.StreetView &&
                (IsWaitingForStreetView.Value || !IsStreetViewImageryAvailable.Value);

        /// <summary>
        /// Reads the no-imagery text only after the service has answered with no imagery; while
        /// still waiting it reads the loading text.
        /// </summary>
        [DependsOn(nameof(IsStreetViewImageryAvailable), nameof(IsWaitingForStreetView))]
        public string StreetViewImageryNotAvailableText
            =>
                !IsStreetViewImageryAvailable.Value && !IsWaitingForStreetView.Value ? AppStrings.no_street_view : AppStrings.street_view_loading;

        public InWorkoutMapViewModel(ILocalSettings localSettings, IMvxMainThreadDispatcher dispatcher) : base(localSettings)
        {
            mainThreadDispatcher = dispatcher;
            // Geo may be null, in which case Route stays null.
            var path = localSettings.WorkoutContainer.Workout.Geo?.Path;
            Route = path?.LatLngs.Select(x => x.ToGoogleLatLng()).ToList();
            UserUpdates = localSettings.WorkoutContainer.ConsoleConfiguration.UserUpdates;
            StreetViewService = localSettings.WorkoutContainer.ConsoleConfiguration.StreetView;
            // Service callbacks are moved onto the main thread before touching the bound values; a
            // successful image also stamps lastSuccessfulImage, which the bad-connection dialog
            // compares against.
            streetViewAvailable = StreetViewService.WhenImageAvailableAtCurrentDistance.Subscribe(_ =>
            {
                mainThreadDispatcher.RequestMainThreadAction(() =>
                {
                    lastSuccessfulImage = DateTime.Now;
                    IsWaitingForStreetView.Value = false;
                    IsStreetViewImageryAvailable.Value = true;
                });
            });

            // The payload is written straight into IsStreetViewImageryAvailable, so this stream
            // ends the waiting state and sets availability to whatever value it carries.
            streetViewNotAvailable = StreetViewService.WhenImageNotAvailableAtCurrentDistance.Subscribe(x =>
            {
                mainThreadDispatcher.RequestMainThreadAction(() =>
                {
                    IsWaitingForStreetView.Value = false;
                    IsStreetViewImageryAvailable.Value = x;
                });
            });

            // When the network reports connected and validated but a ping fails, the
            // bad-connection dialog is offered.
            wifiStateSub = aip.WhenNetworkStateChanged.Subscribe(async state =>
            {
                if (state == WifiNetworkState.ConnectedAndValidated && !await aip.PingSucceeds())
                {
                    ShowBadConnectionDialog();
                }
            });

            streetViewImageErrorOccurred = StreetViewService.WhenErrorOccurredLoadingImage.Subscribe(async x =>
            {
               await HandleErrorLoadingImage(x);
            });

            InitMapView();
        }

        /// <summary>
        /// Image load errors raise the dialog only if aip.IsConnectionPoor reports a poor
        /// connection; the exception itself is not used.
        /// </summary>
        async Task HandleErrorLoadingImage(Exception ex)
        {
            var isConnectionPoor = await aip.IsConnectionPoor();
            if (isConnectionPoor)
            {
                ShowBadConnectionDialog();
            }
        }

        /// <summary>
        /// Raises the bad-connection confirmation once per view model; later calls return early
        /// once badConnectionDialogShown is set.
        /// </summary>
        void ShowBadConnectionDialog()
        {
            if (badConnectionDialogShown)
            {
                return;
            }
            mainThreadDispatcher.RequestMainThreadAction(() =>
            {
                badConnectionDialogShown = true;
                // Captured so the dialog action can tell whether any street-view image arrived
                // after the dialog appeared.
                var dialogShownTime = DateTime.Now;
                this.ShowSimpleConfirmationDialog(AppStrings.streetview_bad_connection_title,
                    AppStrings.streetview_bad_connection_message,
                    () =>
                    {
                        // Stops the workout only when no image has loaded since the dialog was
                        // shown; if imagery recovered meanwhile, the workout keeps running.
                        if (lastSuccessfulImage < dialogShownTime)
                        {
                            localSettings?.WorkoutContainer?.WorkoutRunner?.Stop();
                        }
                    },
                    AppStrings.streetview_bad_connection_continue_workout, AppStrings.streetview_bad_connection_end_workout);
            });
        }

        /// <summary>
        /// Builds the cycle list from settings, then applies the saved view option through the same
        /// methods the commands use, which also arms the cycle timer when the option is Cycle.
        /// </summary>
        protected virtual void InitMapView()
        {
            enabledCycleMapViews = new List<MapView> { MapView.StreetView, MapView.Map, MapView.Satellite };

            if (localSettings.MapCycleViews.HasFlag(MapView.Map) == false)
            {
                enabledCycleMapViews.Remove(MapView.Map);
            }
            if (localSettings.MapCycleViews.HasFlag(MapView.Satellite) == false)
            {
                enabledCycleMapViews.Remove(MapView.Satellite);
            }
            // Street view is dropped only if another view remains. With no flags set, Map and
            // Satellite are removed and the count is 1, so the list stays [StreetView]; with only
            // Map set it ends as [Map].
            if (enabledCycleMapViews.Count > 1 && localSettings.MapCycleViews.HasFlag(MapView.StreetView) == false)
            {
                enabledCycleMapViews.Remove(MapView.StreetView);
            }

            // Reset before the first view is applied so the street-view page shows the loading
            // text until the service responds.
            IsWaitingForStreetView.Value = true;
            CurrentMapViewOption.Value = localSettings.MapViewOption;
            switch (CurrentMapViewOption.Value)
            {
                case MapViewOption.StreetView:
                    DoDisplayStreetViewMapView();
                    break;
                case MapViewOption.Map:
                    DoDisplayMapMapView();
                    break;
                case MapViewOption.Satellite:
                    DoDisplaySatelliteMapView();
                    break;
                case MapViewOption.Cycle:
                    DoCycleMapViews();
                    break;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            CleanUp();
        }

        private void CleanUp()
        {
            mapCycleTimerSubscription?.Dispose();
            mapCycleTimerSubscription = null;

            streetViewNotAvailable?.Dispose();
            streetViewNotAvailable = null;

            streetViewAvailable?.Dispose();
            streetViewAvailable = null;

            streetViewImageErrorOccurred?.Dispose();
            streetViewImageErrorOccurred = null;

            wifiStateSub?.Dispose();
            wifiStateSub = null;
        }

        private void DoDisplayStreetViewMapView()
        {
            DoDisplayMapView(MapViewOption.StreetView, MapView.StreetView);
        }

        private void DoDisplayMapMapView()
        {
            DoDisplayMapView(MapViewOption.Map, MapView.Map);
        }

        private void DoDisplaySatelliteMapView()
        {
            DoDisplayMapView(MapViewOption.Satellite, MapView.Satellite);
        }

        /// <summary>
        /// Writes the option to local settings so it is restored next time, then calls
        /// MapCycleTimerUpdate, which cancels any running cycle timer and, because the option is no
        /// longer Cycle, does not restart it.
        /// </summary>
        private void DoDisplayMapView(MapViewOption mapViewOption, MapView mapView)
        {
            CurrentMapViewOption.Value = mapViewOption;
            localSettings.MapViewOption = CurrentMapViewOption.Value;
            CurrentMapView.Value = mapView;
            MapCycleTimerUpdate();
        }

        private void DoCycleMapViews()
        {
            CurrentMapViewOption.Value = MapViewOption.Cycle;
            localSettings.MapViewOption = CurrentMapViewOption.Value;
            currentMapCycleIndex = -1;
            MapCycleTimerUpdate();
        }

        /// <summary>
        /// Always disposes the pending timer first so only one cycle timer is ever live. With three
        /// enabled views, the index goes -1 to 0 (street view), then after 15 seconds to 1, then 2,
        /// then wraps to 0.
        /// </summary>
        void MapCycleTimerUpdate()
        {
            mapCycleTimerSubscription?.Dispose();
            mapCycleTimerSubscription = null;

            if (CurrentMapViewOption.Value == MapViewOption.Cycle)
            {
                // Update the view right now
                currentMapCycleIndex = (currentMapCycleIndex + 1) % enabledCycleMapViews.Count;
                CurrentMapView.Value = enabledCycleMapViews[currentMapCycleIndex];

                // Request the next update later
                StartMapCycleTimer(MapCycleDelaySec);
            }
        }

        void StartMapCycleTimer(int seconds)
        {
            // Observable.Timer fires once, so the cycle continues only because each tick calls
            // MapCycleTimerUpdate, which starts the next timer.
            mapCycleTimer = Observable.Timer(TimeSpan.FromSeconds(seconds));
            mapCycleTimerSubscription?.Dispose();
            mapCycleTimerSubscription = mapCycleTimer.SubscribeWithErrorLogging(_ =>
            {
                // The tick arrives on a timer thread, so the update is dispatched to the main
                // thread, where it changes the bound view.
                mainThreadDispatcher.RequestMainThreadAction(MapCycleTimerUpdate);
            });
        }
    }
}
