using System;
using Android.Content;
using Android.Gms.Common;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using Shire.Android.Controls;
using Shire.Core.Maps;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// The map of the map screens: Google's map where Google Play services are on the device,
    /// else Mapbox's. The screen forwards its lifecycle to MapView and draws through GetMap().
    /// </summary>
    public class MapMaker : FrameLayout
    {
        public BaseAndroidMapView MapView { get; private set; }

        public MapMaker(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MapMaker(Context context) : base(context)
        {
            Init();
        }

        public MapMaker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public IMap GetMap() => MapView?.Map;

        private void Init()
        {
            MapView = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Context) == ConnectionResult.Success
                ? new GmsMapContainer(Context)
                : (BaseAndroidMapView)new MapBoxContainer(Context);
            AddView(MapView);
        }
    }
}
