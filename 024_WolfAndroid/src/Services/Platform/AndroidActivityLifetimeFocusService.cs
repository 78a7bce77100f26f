/*
 * Keeps an activity and, when the injected lifetime monitor reports an activity change while
 * holding no activity, passes the kept one back to it through OnViewNewIntent. The listener is
 * cast to ShireAndroidLifetimeMonitor, so any other implementation, or none, makes every call here
 * a no-op. A call to SetFocusForActivityIfLost must come before any change can be handled.
 */
using System;

using Android.App;

using Shire.Android.ShireMvx;

namespace Wolf.Android.Services.Platform
{
    public class AndroidActivityLifetimeFocusService :
        IAndroidActivityLifetimeFocusService, IDisposable
    {
        bool isDisposed = false;
        private ShireAndroidLifetimeMonitor activityLifetimeListener;
        private Activity activity;

        public AndroidActivityLifetimeFocusService(
            MvvmCross.Droid.Platform.IMvxAndroidActivityLifetimeListener activityLifetimeListener = null)
        {
            this.activityLifetimeListener =
                activityLifetimeListener as ShireAndroidLifetimeMonitor;
        }

        public void SetFocusForActivityIfLost(Activity activity)
        {
            // Unsubscribing first stops repeated calls from attaching the handler twice, which
            // would run OnViewNewIntent once per extra subscription.
            UnsetActivityRefocusListener();

            this.activity = activity;

            if (activityLifetimeListener != null)
            {
                activityLifetimeListener.OnActivityChanged += HandleActivityChanged;
            }
        }

        public void UnsetActivityRefocusListener()
        {
            this.activity = null;

            if (activityLifetimeListener != null)
            {
                activityLifetimeListener.OnActivityChanged -= HandleActivityChanged;
            }
        }

        protected virtual void HandleActivityChanged(
            object sender, Activity activity)
        {
            // Acts only when the monitor has lost its activity and one is still kept here.
            if (activityLifetimeListener != null
                && activityLifetimeListener.Activity == null
                && this.activity != null)
            {
                activityLifetimeListener.OnViewNewIntent(this.activity);
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                UnsetActivityRefocusListener();
                // Clearing the monitor makes later SetFocusForActivityIfLost calls skip
                // subscribing.
                activityLifetimeListener = null;
            }

            isDisposed = true;
        }
    }
}
