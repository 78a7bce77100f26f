// Stands in for Plugin.CurrentActivity: the app's current activity, which the app's own activity
// lifecycle callbacks set (MainApplication), and the application it was initialised with.
using Android.App;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }

        void Init(Application application);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
    }

    public class CurrentActivityImplementation : ICurrentActivity
    {
        readonly object sync = new object();
        Activity activity;

        public Application Application { get; private set; }

        public Activity Activity
        {
            get
            {
                lock (sync)
                    return activity;
            }
            set
            {
                lock (sync)
                    activity = value;
            }
        }

        public void Init(Application application)
        {
            Application = application;
        }
    }
}
