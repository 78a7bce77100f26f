// Stand-in for MvvmCross 5.x MvvmCross.Droid.Views activities (IMvxAndroidView, MvxActivityViewExtensions,
// MvxSplashScreenActivity): what an Mvx activity does when created (its view model loaded from the request in its
// intent: Init with the parameters, Start) and at each lifecycle step (reported to the lifetime listener). The
// splash screen (here on the fragment activity, the one Mvx activity the app's screens use) runs the setup away from
// the UI thread and then starts the app (IMvxAppStart).
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Binding.Droid.Views;
using MvvmCross.Core.ViewModels;
using MvvmCross.Core.Views;
using MvvmCross.Droid.Platform;
using MvvmCross.Platform;

namespace MvvmCross.Droid.Views
{
    public interface IMvxAndroidView : IMvxView, IMvxBindingContextOwner, IMvxLayoutInflaterHolder, IMvxDataConsumer
    {
    }

    /// <summary>What an Mvx activity does at each point of its lifecycle.</summary>
    public static class MvxActivityViewExtensions
    {
        /// <summary>
        /// Makes sure the setup has run, then loads the view model from the intent unless one is set (a splash
        /// screen, which runs the setup itself, has none).
        /// </summary>
        public static void OnViewCreate(this IMvxAndroidView androidView, Bundle bundle)
        {
            var activity = (Activity)androidView;
            var isSplashScreen = androidView is IMvxSetupMonitor;
            if (!isSplashScreen)
                MvxAndroidSetupSingleton.EnsureSingletonAvailable(activity.ApplicationContext).EnsureInitialized();
            OnLifetimeEvent(activity, (listener, a) => listener.OnCreate(a));
            if (isSplashScreen || androidView.ViewModel != null)
                return;
            var viewModelType = MvxViewModelTypes.ForView(androidView.GetType())
                                ?? (Mvx.Resolve<IMvxViewsContainer>() as MvxAndroidViewsContainer)?.GetViewModelType(androidView.GetType());
            androidView.ViewModel = Mvx.Resolve<IMvxAndroidViewModelLoader>().Load(activity.Intent, null, viewModelType);
        }

        public static void OnViewNewIntent(this IMvxAndroidView androidView)
            => OnLifetimeEvent((Activity)androidView, (listener, activity) => listener.OnViewNewIntent(activity));

        public static void OnViewDestroy(this IMvxAndroidView androidView)
        {
            OnLifetimeEvent((Activity)androidView, (listener, activity) => listener.OnDestroy(activity));
            androidView.BindingContext?.ClearAllBindings();
        }

        public static void OnLifetimeEvent(Activity activity, Action<IMvxAndroidActivityLifetimeListener, Activity> report)
        {
            if (Mvx.TryResolve(out IMvxAndroidActivityLifetimeListener listener))
                report(listener, activity);
        }
    }

    /// <summary>
    /// The launcher activity: shows its layout, runs the setup on a worker thread, and once the setup is complete
    /// (and the activity resumed) starts the app through IMvxAppStart.
    /// </summary>
    public abstract class MvxSplashScreenActivity : MvvmCross.Droid.Support.V4.MvxFragmentActivity, IMvxSetupMonitor
    {
        protected const int NoContent = 0;

        private readonly int resourceId;
        private bool isResumed;

        protected MvxSplashScreenActivity(int resourceId = NoContent)
        {
            this.resourceId = resourceId;
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            if (resourceId != NoContent)
                base.SetContentView(LayoutInflater.Inflate(resourceId, null));
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).InitializeFromSplashScreen(this);
        }

        protected override void OnResume()
        {
            base.OnResume();
            isResumed = true;
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).InitializeFromSplashScreen(this);
        }

        protected override void OnPause()
        {
            isResumed = false;
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).RemoveSplashScreen(this);
            base.OnPause();
        }

        public virtual void InitializationComplete()
        {
            if (!isResumed)
                return;
            TriggerFirstNavigate();
        }

        protected virtual void TriggerFirstNavigate()
        {
            Mvx.Resolve<IMvxAppStart>().Start();
        }
    }
}
