/*
 * Runs the route-drawing screen: the user taps points on an editable, road-snapping map, and the
 * map's route points are copied into the view model whenever they change. SetupView gets the map,
 * sets up the three toolbox panels and the floating action menu, and declares every binding before
 * one Apply call, including the string-named targets "CenterMap", "ToolBoxMode" and
 * "DisplayMessageToUser". OnResume subscribes to the map events and OnPause unsubscribes them, so
 * clicks and route changes are handled only while the screen is in front. A cancellation source is
 * cancelled on pause and replaced on resume, which lets a point add still in progress see that the
 * screen left. Location requests from the view model start a runtime permission prompt, and only a
 * fully granted result resumes the location lookup.
 */
using System;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using fenreVio.Api.Google;
using fenreVio.Collections;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;
using Shire.Android.Controls.WebViews;
using Shire.Android.ShireMvx;
using Shire.Core.Maps;
using Shire.Core.ShireMvx;
using Wolf.Android.Controls;
using Wolf.Android.Controls.DrawMap;
using Wolf.Core.Controls;
using Wolf.Core.Interfaces;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.DrawMap;
using Wolf.Core.Resources;

namespace Wolf.Android.Views.DrawMap
{
    [Activity(Theme = "@style/DrawMapTheme.Light",
        ScreenOrientation = ScreenOrientation.Behind,
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize | ConfigChanges.UiMode,
        WindowSoftInputMode = SoftInput.AdjustResize,
        NoHistory = false)]
    public class DrawMapView : MapActivity<DrawMapViewModel>, ICenterMapView, IDrawMapsUpdateToolboxMode, IDisplayMessageToUser, IDismissible
    {
        private const float SearchResultLocationZoom = 12f;
        /// <summary>
        /// Zoom level that CenterMapAtLocation applies every time it recentres the map.
        /// </summary>
        private const float UserLocationZoom = 16f;
        private DrawMapFabMenu fabMenu;
        private DrawMapSearchBar smallBox;
        private DrawMapToolBox largeBox;
        private DrawMapLeftMenu fullSideBox;
        /// <summary>
        /// Last non-null location passed to CenterMapAtLocation.
        /// </summary>
        private LatLng centerLocation;
        private IMvxInteraction<object> _askLocation;
        /// <summary>
        /// Filled by a one-way binding from the view model. The setter moves the Requested handler
        /// from the old interaction to the new one, so a replaced interaction can no longer open
        /// permission prompts.
        /// </summary>
        public IMvxInteraction<object> AskLocation
        {
            get => _askLocation;
            set
            {
                if (_askLocation != null)
                {
                    _askLocation.Requested -= OnAskLocationRequested;
                }

                _askLocation = value;
                _askLocation.Requested += OnAskLocationRequested;
            }
        }

        public SaveDrawMapView SaveFragment { get; private set; }

        protected override int LayoutResId
        {
            get
            {
                return Resource.Layout.Draw_Map_View;
            }
        }

        protected override int? ShowAnimationId
        {
            get
            {
                return Resource.Animation.fade_in_matrix;
            }
        }

        protected override int? HideAnimationId
        {
            get
            {
                return Resource.Animation.fade_out_matrix;
            }
        }

        /// <summary>
        /// Reads false while the menu has not been found yet, so a binding that reads early sees a
        /// closed menu.
        /// </summary>
        public bool FABMenuIsOpen
        {
            get
            {
                return this.fabMenu != null && this.fabMenu.IsOpened;
            }
            set
            {
                // Toggle flips the menu, so it runs only when the requested state differs from the
                // current one. For example, if the menu is open and true is written, the setter
                // returns without calling it.
                if (this.fabMenu == null || this.FABMenuIsOpen == value)
                {
                    return;
                }

                this.fabMenu.Toggle(true);
            }
        }

        public override bool ShowFooterShadow => false;

        /// <summary>
        /// Order matters here: the map must exist before the panels' Setup calls receive it, and
        /// the bindings only take effect at Apply near the end.
        /// </summary>
        protected override void SetupView()
        {
            base.SetupView();

            var bindingSet = this.CreateBindingSet<DrawMapView, DrawMapViewModel>();
            var bindingSetWrapper = new DrawMapBindingSetWrapper(bindingSet);

            var mapMaker = FindViewById<MapMaker>(Resource.Id.map_maker);
            this.mapContainer = mapMaker.MapView;
            // Passes the activity's creation bundle to the map view before the map object is read
            // from it.
            this.mapContainer.OnCreate(this.createBundle);
            this.map = mapMaker.GetMap();
            this.map.MapIsEditable = true;
            this.map.RoadSnapOn = true;

            // Sets the starting map type directly. Later changes arrive through the ViewMode
            // binding declared below.
            this.map.CurrentMapType = this.ViewModel.ViewMode.Value;
            this.map.RouteColor = Colors.DefaultMapRoute;

            // Set marker icons
            this.map.SetStartMarkerIcon(Shire.Android.Util.ImageUtil.DrawableToBytesArr(this.Resources, Resource.Drawable.start_map_pedestalmarker), 0.5f, 0.4f);
            this.map.SetEndMarkerIcon(Shire.Android.Util.ImageUtil.DrawableToBytesArr(this.Resources, Resource.Drawable.end_map_pedestalmarker), 0.5f, 0.4f);

            // Street View image limits come from dimension resources, already converted to pixels
            // for this device.
            this.ViewModel.StreetViewImageWidth = this.Resources.GetDimensionPixelSize(Resource.Dimension.street_view_max_width);
            this.ViewModel.StreetViewImageHeight = this.Resources.GetDimensionPixelSize(Resource.Dimension.street_view_max_height);

            this.smallBox = this.FindViewById<DrawMapSearchBar>(Resource.Id.center_toolbox_textbox);
            this.largeBox = this.FindViewById<DrawMapToolBox>(Resource.Id.center_toolbox_list);
            this.fullSideBox = this.FindViewById<DrawMapLeftMenu>(Resource.Id.left_full_toolbox);
            // Each panel gets the shared wrapper before Apply runs below, so it can add its own
            // bindings to the same set.
            this.smallBox.Setup(this, bindingSetWrapper, this.map, this.ViewModel);
            this.largeBox.Setup(this, bindingSetWrapper, this.map);
            this.fullSideBox.Setup(this, bindingSetWrapper, this.map, this.ViewModel);

            // This is declared before fabMenu is looked up. That works because bindings start only
            // at Apply, and the property copes with a null menu.
            bindingSetWrapper
                .Bind(this)
                .For(x => x.FABMenuIsOpen)
                .To(vm => vm.FABMenuIsOpen);

            bindingSetWrapper.Bind(map)
                             .For(v => v.CurrentMapType)
                             .To(vm => vm.ViewMode);

            this.fabMenu = FindViewById<DrawMapFabMenu>(Resource.Id.fabmenu);
            this.fabMenu.AddBindings(bindingSetWrapper);

            bindingSetWrapper.Bind(this).For(v => v.AskLocation).To(vm => vm.AskLocation).OneWay();

            bindingSetWrapper
                .Bind(this)
                .For("CenterMap")
                .To(vm => vm.MapCenter)
                .OneWay();

            bindingSetWrapper
                .Bind(this)
                .For("ToolBoxMode")
                .To(vm => vm.CurrentToolBoxMode)
                .OneWay();

            bindingSetWrapper
                .Bind(this)
                .For("DisplayMessageToUser")
                .To(vm => vm.MsgToUser)
                .OneWay();

            // The toolbar bindings go onto the raw set, not the wrapper. Both are applied by the
            // wrapper's Apply call.
            this.AddToolbarBindings(bindingSet);

            // Every binding declared above, including the panels' bindings, starts working here.
            bindingSetWrapper.Apply(nameof(SetupView));

            this.SetUIVisibility();
        }

        /// <summary>
        /// This screen has no web view, so none is created.
        /// </summary>
        protected override ShireWebView SetupWebView(bool requiresRefresh = false)
        {
            return null;
        }

        public override void WhenNeedsWebViewSetup(bool hasInternet)
        {
        }

        protected override void OnResume()
        {
            base.OnResume();
            map.OnMapIsLoaded += OnMapIsLoaded;
            map.OnMapClicked += OnMapClicked;
            map.RoutePoints.CollectionChanged += PointsChanged;
            // A cancelled source cannot be reset, so a new one is made. Clicks after resume then
            // get a token that is not cancelled.
            if (navigateAwayCancellation.IsCancellationRequested)
            {
                navigateAwayCancellation = new CancellationTokenSource();
            }

            // The panels are told they are shown only after the map handlers are back in place.
            smallBox.OnShown();
            largeBox.OnShown();
            fullSideBox.OnShown();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // These unsubscribes mirror OnResume, so repeated pause and resume cycles never leave
            // duplicate handlers.
            map.OnMapIsLoaded -= OnMapIsLoaded;
            map.OnMapClicked -= OnMapClicked;
            map.RoutePoints.CollectionChanged -= PointsChanged;

            smallBox.OnHidden();
            largeBox.OnHidden();
            fullSideBox.OnHidden();
            // Cancelling lets a pending point add see that the screen paused; a fresh source is
            // created on resume.
            navigateAwayCancellation.Cancel();
        }

        protected override void AddFragment(ShireFragment fragment)
        {
            // A null fragment passes the cast, clears SaveFragment and commits no transaction.
            SaveFragment = (SaveDrawMapView)fragment;
            if (SaveFragment != null)
            {
                this.SupportFragmentManager
                    .BeginTransaction()
                    .Replace(Resource.Id.container, fragment)
                    .Commit();
            }
        }

        public override void CloseFragment(IMvxViewModel fragmentViewModel)
        {
            // Removes whichever save fragment is tracked, whatever view model is passed in, and
            // then forgets it.
            this.SupportFragmentManager
                .BeginTransaction()
                .Remove(SaveFragment)
                .Commit();

            SaveFragment = null;
        }

        private void OnMapIsLoaded(object sender, MapIsReadyEventArgs e)
        {
            // Once the map loads, it is recentred on its own centre. A null event or map reaches
            // the null check in CenterMapAtLocation and does nothing.
            this.CenterMapAtLocation(e?.Map?.MapCenter);
        }

        private void PointsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any change to the collection (add, remove or reset) replaces the view model's value
            // with a new list from ToList. The view model therefore holds a snapshot, not the live
            // collection.
            this.ViewModel.RoutePoints.Value = map.RoutePoints.ToList();
        }

        /// <summary>
        /// A null location is ignored. Otherwise the drawn route is cleared before moving, so
        /// recentring always starts with no route.
        /// </summary>
        public void CenterMapAtLocation(LatLng location)
        {
            if (location == null)
            {
                return;
            }

            this.centerLocation = location;

            this.map.ClearRoute();
            this.map.MapCenter = location;
            this.map.ZoomLevel = DrawMapView.UserLocationZoom;
        }

        /// <summary>
        /// This is an async void handler. After a successful add, a failed add or a distance-limit
        /// error it also hides the soft keyboard, unless it left early because the screen paused.
        /// </summary>
        private async void OnMapClicked(object sender, MapClickedEventArgs e)
        {
            try
            {
                // The token is taken before the await. If the screen pauses during AddRoutePoint
                // and OnResume then swaps in a new source, this old token still reports cancelled.
                CancellationToken toCancel = navigateAwayCancellation.Token;
                var pointAddedSuccessfully = await this.map.AddRoutePoint(e.Point);

                // Returns before any error toast and before hiding the keyboard, so nothing is
                // shown on a screen the user has left.
                if (toCancel.IsCancellationRequested)
                {
                    return;
                }

                if (!pointAddedSuccessfully)
                {
                    RunOnUiThread(() => Toast.MakeText(this, AppStrings.draw_map_point_error, ToastLength.Long).Show());
                }
            }
            catch (MaxWorkoutDistanceExceededException)
            {
                // When the route would exceed the distance limit, the no-internet transition view
                // is made fully transparent before the error toast is shown.
                var noInternetTransition = this.FindViewById<View>(Resource.Id.no_internet_transition);
                if (noInternetTransition != null)
                {
                    noInternetTransition.Alpha = 0;
                }
                var activity = this;
                activity.RunOnUiThread(() => Toast.MakeText(this, AppStrings.draw_map_max_workout_length_error, ToastLength.Long).Show());
            }

            ((global::Android.Views.InputMethods.InputMethodManager)GetSystemService(Context.InputMethodService))
                .HideSoftInputFromWindow(smallBox.InputEditText.WindowToken, global::Android.Views.InputMethods.HideSoftInputFlags.None);
        }

        /// <summary>
        /// Maps the view model's toolbox mode to visible or gone states for the search bar, the
        /// tool list and the side menu.
        /// </summary>
        public void SwitchToToolboxMode(DrawMapViewModel.ToolBoxMode mode)
        {
            switch (mode)
            {
                case DrawMapViewModel.ToolBoxMode.NoSearchShowList:
                case DrawMapViewModel.ToolBoxMode.NoSearchShowListHasItems:
                    SafeUpdateToolboxVisibility(smallBox, ViewStates.Visible);
                    SafeUpdateToolboxVisibility(largeBox, ViewStates.Gone);
                    SafeUpdateToolboxVisibility(fullSideBox, ViewStates.Gone);
                    break;
                case DrawMapViewModel.ToolBoxMode.ShowAll:
                    SafeUpdateToolboxVisibility(smallBox, ViewStates.Visible);
                    SafeUpdateToolboxVisibility(largeBox, ViewStates.Visible);
                    SafeUpdateToolboxVisibility(fullSideBox, ViewStates.Gone);
                    break;
                case DrawMapViewModel.ToolBoxMode.ShowNothing:
                    SafeUpdateToolboxVisibility(smallBox, ViewStates.Gone);
                    SafeUpdateToolboxVisibility(largeBox, ViewStates.Gone);
                    SafeUpdateToolboxVisibility(fullSideBox, ViewStates.Visible);
                    break;
                // These modes, and any other value, leave all three panels exactly as they are.
                case DrawMapViewModel.ToolBoxMode.FullSideBox:
                case DrawMapViewModel.ToolBoxMode.NoSearchShowListSingleItem:
                default:
                    break;
            }
        }

        private void SetUIVisibility()
        {
            // Hides the navigation and status bars. Immersive keeps them hidden while the user
            // works with the screen.
            SystemUiFlags uiOptions =
                (SystemUiFlags.HideNavigation
                | SystemUiFlags.Fullscreen
                | SystemUiFlags.Immersive);

            // SystemUiVisibility has type StatusBarVisibility, so the flags are cast to that type.
            this.Window.DecorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
        }

        private void SafeUpdateToolboxVisibility (BaseDrawMapToolBox view, ViewStates state)
        {
            view.Visibility = state;
        }

        public void DisplayMessageToUser(string msg)
        {
            // Null, empty and whitespace-only messages are dropped, so clearing MsgToUser shows no
            // toast.
            if (!String.IsNullOrWhiteSpace(msg))
            {
                Toast.MakeText(this.BaseContext, msg, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Shared by OnMapClicked, OnResume and OnPause to tell whether the screen paused while a
        /// point was being added.
        /// </summary>
        private CancellationTokenSource navigateAwayCancellation = new CancellationTokenSource();

        private void OnAskLocationRequested(object sender, MvvmCross.Platform.Core.MvxValueEventArgs<object> e)
        {
            // If no permissions service is registered, no prompt appears and the lookup never
            // continues.
            if (!MvvmCross.Platform.Mvx.TryResolve(out IPermissionsService permissionsService))
            {
                return;
            }

            // Location and storage are requested in one prompt. The result handler below needs
            // every entry granted.
            PermissionType[] currentPermissions = {
                PermissionType.FindLocation,
                PermissionType.WriteExternalStorage
            };
            var permissions = permissionsService.GetStrings(currentPermissions);
            // The request code 2346 must match the check in OnRequestPermissionsResult.
            RequestPermissions(permissions, 2346);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            // Results for other request codes, and results with no entries, are ignored.
            if (requestCode != 2346 || grantResults.CountSafe() == 0)
            {
                return;
            }

            // On Android, Granted is 0 and Denied is -1, so x >= 0 means granted. For example,
            // [Granted, Denied] gives false, and the lookup does not continue.
            var allPermissionsGranted = grantResults?.All(x => x >= 0) ?? false;
            if (allPermissionsGranted)
            {
                this.ViewModel.ContinueFindUserCurrentLocation();
            }
        }

        public void Dismiss()
        {
            // Closing goes through the view model's close command instead of finishing the
            // activity here.
            this.ViewModel.CloseViewModel.Execute();
        }

        protected override void CleanUp()
        {
            // The search bar is disposed and nulled before the base cleanup runs.
            this.smallBox?.Dispose();
            this.smallBox = null;
            base.CleanUp();
        }
    }
}
