using Android.OS;

namespace Shire.Android.Controls
{
    /// <summary>
    /// A control that needs its host's lifecycle (a map view): the activity or fragment holding it forwards each
    /// call.
    /// </summary>
    public interface IControlLifeCycle
    {
        void OnCreate(Bundle bundle);
        void OnResume();
        void OnPause();
        void OnLowMemory();
        void OnSaveInstanceState(Bundle outState);
        void OnDestroy();
    }
}
