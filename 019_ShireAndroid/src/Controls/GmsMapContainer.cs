/*
 * Hosts a Google MapFragment inside an inflated layout and connects it to a GmsMap. Init adds the
 * fragment and asks for the map asynchronously. OnMapReady sets UI options and hands the map to
 * GmsMap, then OnMapLoaded marks the container loaded, registers click listeners and calls
 * Map.Initialized. Lifecycle calls reach the fragment only after that load. Map clicks become
 * MapClickedEventArgs on the map, and a click on the start marker closes the route loop on a
 * background task.
 */
namespace Shire.Android.Controls
{
    using System;
    using System.Threading.Tasks;
    using Activity = global::Android.App.Activity;
    using Fragment = global::Android.App.Fragment;
    using FragmentManager = global::Android.App.FragmentManager;
    using FragmentTransaction = global::Android.App.FragmentTransaction;
    using AlertDialog = global::Android.App.AlertDialog;
    using Bitmap = global::Android.Graphics.Bitmap;
    using Bundle = global::Android.OS.Bundle;
    using Context = global::Android.Content.Context;
    using IAttributeSet = global::Android.Util.IAttributeSet;
    using FrameLayout = global::Android.Widget.FrameLayout;
    using RelativeLayout = global::Android.Widget.RelativeLayout;
    using Toast = global::Android.Widget.Toast;
    using View = global::Android.Views.View;
    using global::Android.Gms.Maps;
    using global::Android.Gms.Maps.Model;
    using Shire.Core.Maps;
    using Splat;
    using ToastLength = global::Android.Widget.ToastLength;

    public class GmsMapContainer : BaseAndroidMapView, IOnMapReadyCallback, GoogleMap.IOnMapClickListener, GoogleMap.IOnMapLoadedCallback, GoogleMap.IOnMarkerClickListener
    {
        /// <summary>
        /// Created by the property initializer, which runs before the base constructor calls Init,
        /// so Map is usable throughout setup.
        /// </summary>
        public override IMap Map { get; } = new GmsMap();

        protected override int MapLayout => Resource.Layout.MapViewControl;
        /// <summary>
        /// Toast text shown when closing the loop throws MaxWorkoutDistanceExceededException.
        /// </summary>
        public string DrawMapErrorText { get; set; }
		
		private GoogleMap googleMap;
        private MapFragment mapFragment;
        /// <summary>
        /// Set in OnMapLoaded; every forwarded lifecycle call checks it.
        /// </summary>
        private bool hasLoaded;
        /// <summary>
        /// One generator shared by all instances, used to give each fragment frame its own view id.
        /// </summary>
        private static readonly Random IdRandom = new Random();

        public GmsMapContainer(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public GmsMapContainer(Context context)
			: base(context)
		{
		}

		public GmsMapContainer(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public GmsMapContainer(Context context, IAttributeSet attrs, int defStyleAttr)
			: base(context, attrs, defStyleAttr)
		{
		}

		public GmsMapContainer(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes)
			: base(context, attrs, defStyleAttr, defStyleRes)
		{
		}

		protected override void Init()
		{
            // Inflating with attachToRoot true adds the layout to this view and returns this view
            // as the root.
            var view = global::Android.Views.LayoutInflater.From(base.Context).Inflate(this.MapLayout, this, true);
            var mapFragmentWrapper = view.FindViewById<FrameLayout>(Resource.Id.map_fragment);
            int mapFragId = Resource.Id.map_fragment;
            if (mapFragmentWrapper != null)
            {
                var random = IdRandom;
                // Next(1, 100001) yields 1 to 100000. The wrapper gets this id so each container's
                // fragment transaction targets its own frame rather than the shared layout id.
                // Without a wrapper, the layout id is used as is.
                mapFragId = random.Next(1, 100001);
                mapFragmentWrapper.Id = mapFragId;
            }

            this.mapFragment = new MapFragment();
            // Requires the view to be created with an Activity context; any other Context type
            // makes this cast throw.
            var ft = ((Activity)base.Context).FragmentManager.BeginTransaction();
            ft.Replace(mapFragId, this.mapFragment);
            ft.Commit();

            // The transaction is committed asynchronously; OnMapReady later receives the native
            // map.
            this.mapFragment.GetMapAsync(this);
        }

        public void OnMapLoaded()
        {
            this.hasLoaded = true;
            // Listeners are set only after loading, so clicks made before that are not reported.
            this.googleMap.SetOnMapClickListener(this);
            this.googleMap.SetOnMarkerClickListener(this);
            this.Map.Initialized();
        }

        public void OnMapReady(GoogleMap googleMap)
        {
            this.googleMap = googleMap;
            this.googleMap.SetIndoorEnabled(false);
            this.googleMap.UiSettings.MapToolbarEnabled = false;
            this.googleMap.UiSettings.ZoomControlsEnabled = false;
            this.googleMap.UiSettings.RotateGesturesEnabled = false;
            this.googleMap.UiSettings.TiltGesturesEnabled = false;
            // Pan and zoom follow the map's editable flag; later changes arrive through
            // GmsMap.UpdateIsEditable.
            this.googleMap.UiSettings.ScrollGesturesEnabled = this.Map.MapIsEditable;
            this.googleMap.UiSettings.ZoomGesturesEnabled = this.Map.MapIsEditable;
            // SetMap runs last, after the loaded callback is registered, so its padding and map
            // type are applied after these UI settings.
            this.googleMap.SetOnMapLoadedCallback(this);
            ((GmsMap)this.Map).SetMap(googleMap);
        }

        public void OnMapClick(LatLng point)
        {
            // The native point is copied into the API LatLng together with the map's current
            // road-snap flag.
            var location = new fenreVio.Api.Google.LatLng(point.Latitude, point.Longitude, this.Map.RoadSnapOn);
            this.Map.OnMapClickedInvoker(new MapClickedEventArgs(location));
        }

		public override void OnCreate(Bundle bundle)
        {
            // Calls that arrive before the first load are dropped, not queued.
            if (this.hasLoaded)
            {
                this.mapFragment?.OnCreate(bundle);
            }
        }

        public override void OnResume()
        {
            if (this.hasLoaded)
            {
                this.mapFragment?.OnResume();
            }
        }

        public override void OnPause()
        {
            if (this.hasLoaded)
            {
                this.mapFragment?.OnPause();
            }
        }

        public override void OnLowMemory()
        {
            if (this.hasLoaded)
            {
                this.mapFragment?.OnLowMemory();
            }
        }

        public override void OnDestroy()
        {
            // The base disposes Map first; the fragment is disposed only if the map ever loaded.
            base.OnDestroy();

            if (this.hasLoaded)
            {
                this.mapFragment?.Dispose();
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            if (this.hasLoaded)
            {
                this.mapFragment?.OnSaveInstanceState(outState);
            }
        }

        public bool OnMarkerClick(Marker marker)
        {
            // Only the start marker reacts, and it is matched by its coordinates.
            if (this.Map.IsStartMarker(marker.Position.Latitude, marker.Position.Longitude))
            {
                // Closing the loop runs off the UI thread, so the toast has to be posted back to
                // it.
                Task.Run(async () => 
                {
                    try
                    {
                        await this.Map.CloseRouteLoop();
                    }
                    catch (MaxWorkoutDistanceExceededException)
                    {
                        (base.Context as Activity)?.RunOnUiThread(() => 
                        {
                            Toast.MakeText((Activity)base.Context, this.DrawMapErrorText, ToastLength.Long).Show();
                        });
                    }
                    catch (Exception ex)
                    {
                        global::fenreVio.Logger.Log.Error(nameof(GmsMapContainer), "Failed to close the route loop", ex);
                    }
                });
            }

            // Returning true marks the click as handled for every marker, so Google Maps skips its
            // default marker-click behaviour, such as showing an info window or moving the camera.
            return true;
        }
    }
}
