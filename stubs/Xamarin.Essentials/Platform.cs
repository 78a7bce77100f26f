// Stands in for Xamarin.Essentials' Platform (Android): the activity Essentials tracks and its state
// changes. Essentials tracks activities only once Platform.Init is called, and the app never calls it, so
// (as with the library) there is no current activity and no state change is raised.
using System;
using Android.App;

namespace Xamarin.Essentials
{
    public enum ActivityState
    {
        Created,
    }

    public class ActivityStateChangedEventArgs : EventArgs
    {
        public ActivityStateChangedEventArgs(Activity activity, ActivityState state)
        {
            Activity = activity;
            State = state;
        }

        public Activity Activity { get; }
        public ActivityState State { get; }
    }

    public static class Platform
    {
        public static Activity CurrentActivity => null;

        public static event EventHandler<ActivityStateChangedEventArgs> ActivityStateChanged;
    }
}
