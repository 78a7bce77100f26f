using System;
using Android.App;
using MvvmCross.Core.Platform;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform.Droid.Platform;

namespace Shire.Android.ShireMvx
{
	/// <summary>
	/// This object monitors the state of the Android application and reports when it is activated or closing.
	/// </summary>
	public class ShireAndroidLifetimeMonitor
        : MvxLifetimeMonitor
        , IMvxAndroidActivityLifetimeListener
	    , IMvxAndroidCurrentTopActivity
	{
		/// <summary>
		/// Counts Activities created but not yet destroyed; the app-level events fire only when it
		/// moves between zero and one.
		/// </summary>
		private int _createdActivityCount;
		private Activity _activity;

		/// <summary>
		/// Notifies whenever the current Activity changes.
		/// </summary>
		public event EventHandler<Activity> OnActivityChanged;

		/// <summary>
		/// The currently active Activity.
		/// </summary>
		public Activity Activity
	    {
	        get => _activity;
	        private set
	        {
	            _activity = value;
	            // Raised on every assignment, including the same Activity again and null when the
	            // tracked one is destroyed, so handlers must accept repeats and null.
	            OnActivityChanged?.Invoke(this, value);
	        }
	    }

	    /// <summary>
	    /// Called by the Android operating system when an Activity is created.
	    /// </summary>
	    /// <param name="activity">The Activity being created.</param>
		public virtual void OnCreate(Activity activity)
		{
			_createdActivityCount++;
			// Only the first Activity created while none exist counts as the app being activated;
			// later ones just change the current Activity.
			if (_createdActivityCount == 1)
			{
				FireLifetimeChange(MvxLifetimeEvent.ActivatedFromDisk);
			}

			Activity = activity;
		}

		/// <summary>
		/// Called by the Android operating system when an Activity has started.
		/// </summary>
		/// <param name="activity">The Activity which started.</param>
		public virtual void OnStart(Activity activity)
		{
			Activity = activity;
		}

		/// <summary>
		/// Called by the Android operating system when an Activity has restarted.
		/// </summary>
		/// <param name="activity">The Activity which restarted.</param>
		public virtual void OnRestart(Activity activity)
		{
			Activity = activity;
		}

		/// <summary>
		/// Called by the Android operating system when an Activity is resuming.
		/// </summary>
		/// <param name="activity">The Activity being resumed.</param>
		public virtual void OnResume(Activity activity)
		{
			Activity = activity;
		}

		/// <summary>
		/// Called by the Android operating system when an Activity is pausing.
		/// </summary>
		/// <param name="activity">The Activity being paused.</param>
		public virtual void OnPause(Activity activity)
		{
            // IGNORED
		}

		/// <summary>
		/// Called by the Android operating system when an Activity is stopped.
		/// </summary>
		/// <param name="activity">The Activity being stopped.</param>
		public virtual void OnStop(Activity activity)
		{
            // IGNORED
        }

		/// <summary>
		/// Called by the Android operating system when an Activity is destroyed.
		/// </summary>
		/// <param name="activity">The Activity being destroyed.</param>
		public virtual void OnDestroy(Activity activity)
        {
            // Clear the current Activity only when it is the one dying, so a newer Activity that
            // already started is not lost.
            if (Activity == activity)
                Activity = null;

            _createdActivityCount--;
            // When the last live Activity is destroyed, the app is reported as closing; a later
            // OnCreate brings the count back to one and reports activation again.
            if (_createdActivityCount == 0)
            {
                FireLifetimeChange(MvxLifetimeEvent.Closing);
            }
        }

        public virtual void OnViewNewIntent(Activity activity)
        {
            Activity = activity;
        }
	}
}
