using System;
using Android.OS;
using Shire.Android.Controls;
using Shire.Core.Maps;
using Wolf.Core.ViewModels;

namespace Wolf.Android.Views
{
    /// <summary>
    /// A main-toolbar screen holding a map: the subclass sets mapContainer (from its MapMaker,
    /// created with createBundle) and map in SetupView; this class forwards the activity's
    /// lifecycle to the map container.
    /// </summary>
    public abstract class MapActivity<TViewModel> : MainToolbarView<TViewModel>
        where TViewModel : MainToolbarViewModel
    {
        protected BaseAndroidMapView mapContainer;
        protected IMap map;
        protected Bundle createBundle;

        protected override void OnCreate(Bundle bundle)
        {
            // SetupView runs inside the base OnCreate and creates the map with this bundle.
            createBundle = bundle;
            base.OnCreate(bundle);
        }

        protected override void OnResume()
        {
            base.OnResume();
            mapContainer?.OnResume();
        }

        protected override void OnPause()
        {
            mapContainer?.OnPause();
            base.OnPause();
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
            mapContainer?.OnLowMemory();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            mapContainer?.OnSaveInstanceState(outState);
        }

        protected override void CleanUp()
        {
            mapContainer?.OnDestroy();
            mapContainer = null;
            map = null;
            base.CleanUp();
        }
    }
}
