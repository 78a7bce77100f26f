/*
 * Hosts a Mapbox map inside an Android view and wires it to the shared map model exposed as Map.
 * Init inflates the layout, creates the MapView, waits for the native map, applies gesture
 * settings and registers this view for map and marker clicks, then hands the native map to
 * MapboxMapShared. Clicks are turned into shared-model events, and a click on the start marker
 * asks the model to close the route loop. The Activity lifecycle methods are forwarded to the
 * MapView once Init has created it.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using fenreVio.Api.Google;
using Mapbox.Annotations;
using Mapbox.Maps;
using Shire.Android.Controls;
using Shire.Core.Maps;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// Acts as both the map container and the click listener for the native map it creates.
    /// </summary>
    public class MapBoxContainer : BaseAndroidMapView, MapboxMap.IOnMapClickListener, MapboxMap.IOnMarkerClickListener
	{
		/// <summary>
		/// Null until GetMapAsync completes in Init.
		/// </summary>
		MapboxMap mapboxMap;
		/// <summary>
		/// Null until Init runs, so every lifecycle forwarder below uses a null-conditional call.
		/// </summary>
		MapView mapView;

		protected override int MapLayout => Resource.Layout.MapBox;

        /// <summary>
        /// One shared model per container; Init casts it back to MapboxMapShared to pass in the
        /// native map.
        /// </summary>
        public override IMap Map { get; } = new MapboxMapShared();

        public MapBoxContainer(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MapBoxContainer(Context context) : base(context)
		{
		}

		public MapBoxContainer(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public MapBoxContainer(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
		{
		}

		public MapBoxContainer(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
		{
		}

        /// <summary>
        /// async void: callers cannot await map readiness, so the shared model learns the map is
        /// ready through its own Init call at the end.
        /// </summary>
        protected override async void Init()
		{
			LayoutInflater.From(Context).Inflate(MapLayout, this, true);

			mapView = (MapView)FindViewById(Resource.Id.mapview);
			// A fresh empty Bundle is used here, so no saved map state is restored at this point.
			mapView.OnCreate(new Bundle());

			mapboxMap = await mapView.GetMapAsync();
            mapboxMap.UiSettings.ZoomControlsEnabled = false;
            mapboxMap.UiSettings.RotateGesturesEnabled = false;
            mapboxMap.UiSettings.TiltGesturesEnabled = false;
            // Panning and pinch zoom follow the model's editable flag; the model's
            // UpdateIsEditable changes them again later.
            mapboxMap.UiSettings.ScrollGesturesEnabled = Map.MapIsEditable;
            mapboxMap.UiSettings.ZoomGesturesEnabled = Map.MapIsEditable;
            mapboxMap.SetOnMapClickListener(this);
            mapboxMap.SetOnMarkerClickListener(this);
			((MapboxMapShared)Map).Init(mapboxMap, Mapbox.Annotations.IconFactory.GetInstance(this.Context.ApplicationContext));
        }

		public void OnMapClick(Mapbox.Geometry.LatLng position)
		{
			// Carries the model's RoadSnapOn flag into the new point, so the click handler knows
			// whether to snap it to a road.
			var pos = new LatLng(position.Latitude, position.Longitude, Map.RoadSnapOn);
			Map.OnMapClickedInvoker(new MapClickedEventArgs(pos));
		}

		/// <summary>
		/// Only the start marker triggers work. Returning true marks every marker click as handled,
		/// start marker or not.
		/// </summary>
		public bool OnMarkerClick(Marker marker)
		{
			if(Map.IsStartMarker(marker.Position.Latitude, marker.Position.Longitude))
			{
                // CloseRouteLoop runs off the UI thread, so the toast and the deselect are both
                // sent back to the UI thread.
                System.Threading.Tasks.Task.Run(async () =>
				{
					try
					{
						await Map.CloseRouteLoop();
					}
					catch(MaxWorkoutDistanceExceededException)
					{
						var activity = this.Context as global::Android.App.Activity;

						activity.RunOnUiThread(() =>
						{
                            Toast.MakeText(activity, Wolf.Core.Resources.AppStrings.draw_map_max_workout_length_error, ToastLength.Long).Show();
						});
					}
					finally
					{
						// Deselects even when closing the loop fails, so the start marker does not
						// stay selected.
						Post(() => mapboxMap.DeselectMarker(marker));
					}
        		});
			}
			return true;
		}

		public override void OnCreate(Bundle bundle)
		{
			(mapView)?.OnCreate(bundle);
		}

		public override void OnResume()
		{
			(mapView)?.OnResume();
		}

		public override void OnPause()
		{
			(mapView)?.OnPause();
		}

		public override void OnLowMemory()
		{
			(mapView)?.OnLowMemory();
		}

		public override void OnDestroy()
		{
			// The base class is torn down before the MapView.
			base.OnDestroy();
			(mapView)?.OnDestroy();
		}

		public override void OnSaveInstanceState(Bundle outState)
		{
			(mapView)?.OnSaveInstanceState(outState);
		}
	}
}
