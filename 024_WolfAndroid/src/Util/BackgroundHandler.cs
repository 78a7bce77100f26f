/*
 * Reports when the app as a whole moves between foreground and background by counting started
 * activities. OnActivityStarted fires the foreground subject on the 0 to 1 transition, and
 * OnActivityStopped fires the background subject on the 1 to 0 transition; the other callbacks do
 * nothing.
 */
using Android.App;
using Android.OS;
using Shire.Core.Util;
using System;

namespace Wolf.Android.Util
{
    public class BackgroundHandler : Java.Lang.Object, Application.IActivityLifecycleCallbacks, IBackgroundHandler
    {
        private readonly NonGenericSubject _whenAppEnteredBackground = new NonGenericSubject();
        public NonGenericObservable WhenAppEnteredBackground
        {
            get { return _whenAppEnteredBackground; }
        }

        private readonly NonGenericSubject _whenAppEnteredForeground = new NonGenericSubject();
        public NonGenericObservable WhenAppEnteredForeground
        {
            get { return _whenAppEnteredForeground; }
        }

        /// <summary>
        /// Count of activities that have started but not yet stopped.
        /// </summary>
        public int ActivitiesStarted { get; private set; }

        public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
        {
        }

        public void OnActivityDestroyed(Activity activity)
        {
        }

        public void OnActivityPaused(Activity activity)
        {
        }

        public void OnActivityResumed(Activity activity)
        {
        }

        public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
        {
        }

        public void OnActivityStarted(Activity activity)
        {
            if (ActivitiesStarted == 0)
            {
                // changed to the foreground
                _whenAppEnteredForeground.OnNext();
            }
            ActivitiesStarted++;
        }

        /// <summary>
        /// When one activity opens another, the new one starts before the old one stops, so the
        /// count goes 1, 2, 1 and neither event fires.
        /// </summary>
        public void OnActivityStopped(Activity activity)
        {
            ActivitiesStarted--;
            if (ActivitiesStarted == 0)
            {
                // changed to the background
                _whenAppEnteredBackground.OnNext();
            }
        }
    }
}
