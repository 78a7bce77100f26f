using System;
using Android.OS;
using MvvmCross.Core.ViewModels;
using Shire.Android.Controls;
using Shire.Core.Maps;

namespace Wolf.Android.Views
{
    /// <summary>
    /// A page holding a map: the subclass sets mapContainer (from its MapMaker) and map in
    /// OnViewCreated; this class forwards the fragment's lifecycle to the map container.
    /// </summary>
    public abstract class MapFragment<TViewModel> : BaseClickableFragment<TViewModel>
        where TViewModel : class, IMvxViewModel
    {
        protected BaseAndroidMapView mapContainer;
        protected IMap map;

        public override void OnResume()
        {
            base.OnResume();
            mapContainer?.OnResume();
        }

        public override void OnPause()
        {
            mapContainer?.OnPause();
            base.OnPause();
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            mapContainer?.OnSaveInstanceState(outState);
        }

        protected override void CleanUp()
        {
            mapContainer?.OnDestroy();
            mapContainer = null;
            map = null;
        }
    }
}
