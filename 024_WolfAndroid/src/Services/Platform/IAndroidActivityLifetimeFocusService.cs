/*
 * Disposable contract that sets focus for an Activity and removes a refocus listener.
 */
using System;
using Android.App;

namespace Wolf.Android.Services.Platform
{
    public interface IAndroidActivityLifetimeFocusService : IDisposable
    {
        void SetFocusForActivityIfLost(Activity activity);
        void UnsetActivityRefocusListener();
    }
}
