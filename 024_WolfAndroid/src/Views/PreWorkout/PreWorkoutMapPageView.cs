/*
 * Shows the workout route on a map the user cannot edit. OnViewCreated wires the map view to the
 * saved state, sets the route color, start and end icons and padding, and draws the route at once
 * if the map is already ready. Otherwise OnMapIsLoaded runs through the event that is subscribed
 * in OnResume and removed in OnPause. The route is set asynchronously, and the zoom is applied
 * afterwards on the main thread.
 */
using System.Threading.Tasks;
using Android.Graphics;
using Android.OS;
using Android.Views;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using Shire.Android.Controls;
using Shire.Android.Util;
using Shire.Core.Maps;
using Wolf.Android.Controls;
using Wolf.Core.Controls;
using Wolf.Core.ViewModels.PreWorkout;

namespace Wolf.Android.Views.PreWorkout
{
    public class PreWorkoutMapPageView : MapFragment<PreWorkoutMapPageViewModel>
    {
        protected override int LayoutId => Resource.Layout.view_map;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            var mapMaker = view.FindViewById<MapMaker>(Resource.Id.map_view);

            mapContainer = mapMaker.MapView;
            // The saved instance state is forwarded to the map view before the map is fetched from
            // it.
            mapContainer.OnCreate(savedInstanceState);

            map = mapMaker.GetMap();
            map.MapIsEditable = false;
            map.MapMovementAnimates = false;
            map.RouteColor = Colors.Named0069D2;
            map.SetStartMarkerIcon(ImageUtil.DrawableToBytesArr(Resources, Resource.Mipmap.map_indicator), 0.5f, 0.4f);
            map.SetEndMarkerIcon(ImageUtil.DrawableToBytesArr(Resources, Resource.Drawable.api_end_marker), 0.5f, 0.4f);
            map.MapPadding = new MapPadding(36);

            // This covers a map that finished loading before OnResume subscribed to the event.
            if (map.IsReady) OnMapIsLoaded(this, null);
        }

        public override void OnResume()
        {
            base.OnResume();
            map.OnMapIsLoaded += OnMapIsLoaded;
        }

        public override void OnPause()
        {
            base.OnPause();
            map.OnMapIsLoaded -= OnMapIsLoaded;
        }

        /// <summary>
        /// async void is required by the event signature, so exceptions here are not observed by
        /// the caller. The zoom call is posted to the UI thread after the route is set.
        /// </summary>
        private async void OnMapIsLoaded(object sender, MapIsReadyEventArgs e)
        {
            // ConfigureAwait(false) lets the continuation run off the UI thread, which is why the
            // zoom call is sent through the main-thread dispatcher.
            await map.SetRoute(ViewModel.Route).ConfigureAwait(false);
            Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() => map.SetZoomLevelFromRoute());
        }

        protected override void CleanUp()
        {
            base.CleanUp();
        }
    }
}
