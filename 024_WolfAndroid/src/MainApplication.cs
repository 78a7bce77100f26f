/*
 * Android application class that, at process start, sets up WorkManager and Firebase and logs
 * whether the deep-link service and its dependencies become ready. It then registers itself and a
 * BackgroundHandler for activity lifecycle callbacks. The handler's background and foreground
 * streams feed BackgroundStateChanged, which updates the static foreground flag and forwards pause
 * or resume to IAppLifecycleService when Mvx can resolve one. The activity callbacks keep
 * CrossCurrentActivity pointing at the latest created, started or resumed activity. OnTrimMemory
 * reports running-level memory pressure to analytics, and OnTerminate unregisters the callbacks
 * and disposes both subscriptions.
 */
using System;
using System.Threading.Tasks;
using System.Reactive.Disposables;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Shire.Android.Services;
using AndroidX.Work;
using Firebase;
using Shire.Core.Services;
using ApplicationLinkingService = Shire.Android.Services.AppLinkingService;
using Log = fenreVio.Logger.Log;
using Wolf.Core.Analytics;
using MvvmCross.Platform;
using Wolf.Core.Services;
using Pelrenia.Core.Util;
using Xamarin.Essentials;
using Plugin.CurrentActivity;
using Wolf.Android.Util;
using Shire.Core.ShireMvx;
using System.Reactive;

namespace Wolf.Android
{
	[Application(
		AllowBackup = true,
		Label = "@string/app_name"
		)]
	[MetaData("io.branch.sdk.BranchKey", Value="@string/branch_key")]
    [MetaData("io.branch.sdk.auto_link_disable", Value="false")]
	public class MainApplication : Application, Application.IActivityLifecycleCallbacks
	{
		private const string TagString = "MainApplication";

        public BackgroundHandler BackgroundHandler { get; private set; }

		private IDisposable appEnteredBackgroundSub;
		private IDisposable appEnteredForegroundSub;

		/// <summary>
		/// Written only by BackgroundStateChanged, so it stays false until the first foreground
		/// event arrives.
		/// </summary>
		public static bool ApplicationInForeground { get; private set; }

		public MainApplication(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{
		}

        ILocalSettings localSettings;
        IBleConsoleService bleConsoleService;

        IWolfAnalytics analytics;
        /// <summary>
        /// Resolves the analytics service from Mvx on first read and caches it in the analytics
        /// field for later reads.
        /// </summary>
        IWolfAnalytics Analytics => analytics ?? (analytics = Mvx.Resolve<IWolfAnalytics>());

        public override void OnCreate()
        {
            base.OnCreate();

            global::Android.Util.Log.Info(TagString, "Initializing WorkManager");
			var workerConfig = new Configuration.Builder().Build();
            // Initializes WorkManager with a configuration built from the builder's defaults.
            WorkManager.Initialize(ApplicationContext, workerConfig);

			global::Android.Util.Log.Info(TagString, "Initializing firebase");
			var fb = FirebaseApp.InitializeApp(this);
            // Checks that InitializeApp returned an instance; a null result is logged as an error
            // and startup continues.
            if (fb is object)
			{ 
				global::Android.Util.Log.Info(TagString, $"Firebase app appears to be initialized: {fb.Name} ({fb.Options.ApplicationId})");
			}
			else
			{ 
				global::Android.Util.Log.Error(TagString, "Firebase app does not appear to have initialized correctly. Errors may occur with deep linking.");
			}

			// The continuation is not awaited, so OnCreate goes on at once. Success is logged only
			// if the ready task succeeded, every service resolves and the device is not built-in.
			// The TryResolve call also caches localSettings as a side effect.
			ApplicationLinkingService.Instance.WaitForApplicationReadyForLink().ContinueWith((t) =>
			{
                if (t.IsCompletedSuccessfully &&
                    Mvx.TryResolve(out localSettings) &&
                    Mvx.TryResolve(out IDeviceInformation deviceInfo) &&
                    !deviceInfo.IsBuiltIn &&
                    Mvx.TryResolve(out IWolfAnalytics _))
				{
					Log.Trace("Branch", "Link service initialized");

				}
				else
				{ 
					Log.Error("Branch", "Unable to initialize deep link service");
                }
            }).ConfigureAwait(false);

            BackgroundHandler = new BackgroundHandler();
			CrossCurrentActivity.Current.Init(this);
            RegisterActivityLifecycleCallbacks(this);
            // The handler is registered next to this class so it receives the same activity
            // events.
            RegisterActivityLifecycleCallbacks(BackgroundHandler);
			// Disposes any earlier subscription before replacing it, so a repeated OnCreate cannot
			// leave duplicate handlers attached.
			appEnteredBackgroundSub?.Dispose();
			appEnteredBackgroundSub = BackgroundHandler.WhenAppEnteredBackground.SubscribeWithErrorLogging((_) =>
            {
                BackgroundStateChanged(true);
            });
            appEnteredForegroundSub?.Dispose();
			appEnteredForegroundSub = BackgroundHandler.WhenAppEnteredForeground.SubscribeWithErrorLogging((_) =>
            {
                BackgroundStateChanged(false);
            });
        }

		/// <summary>
		/// A true argument means the app moved to the background, and false means it came back to
		/// the foreground.
		/// </summary>
		void BackgroundStateChanged(bool enteredBackground)
        {
			ApplicationInForeground = !enteredBackground;
			Log.Trace(TagString, $"Activity background state changed, ApplicationInForeground is now {ApplicationInForeground}");
			if (Mvx.TryResolve<IAppLifecycleService>(out var applicationLifeCycleService))
			{
				if (enteredBackground)
					applicationLifeCycleService.AppPaused();
				else
					applicationLifeCycleService.AppResumed();
			}

            // If either cached service is missing, it tries to resolve them again.
            // bleConsoleService is tried only after localSettings resolves. For example, if
            // neither service is registered on the first change, both stay null and the next
            // change retries.
            if (localSettings == null || bleConsoleService == null)
            {
                if (Mvx.TryResolve<ILocalSettings>(out localSettings))
                {
                    Mvx.TryResolve(out bleConsoleService);
                }
                return;
            }
        }

        public override void OnTerminate()
		{
			Log.Trace(TagString, "Activity is being terminated");
			base.OnTerminate();
			// Unregisters both callback objects registered in OnCreate; BackgroundHandler is
			// null-checked in case OnCreate never set it.
			UnregisterActivityLifecycleCallbacks(this);
			if (BackgroundHandler != null)
			{
                UnregisterActivityLifecycleCallbacks(BackgroundHandler);
			}

            appEnteredBackgroundSub?.Dispose();
            appEnteredForegroundSub?.Dispose();

        }

		public void OnActivityStopped(Activity activity)
		{
			Log.Trace(TagString, $"{activity?.GetType()?.Name} is being stopped");
        }

		public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
		{
			// Created, started and resumed activities each become the current activity for
			// CrossCurrentActivity.
			CrossCurrentActivity.Current.Activity = activity;
			Log.Trace(TagString, $"{activity?.GetType()?.Name} is being created, Bundle is {savedInstanceState}");
        }

		public void OnActivityDestroyed(Activity activity)
		{
			Log.Trace(TagString, $"{activity?.GetType()?.Name} is being destroyed");
		}

		public void OnActivityPaused(Activity activity)
		{
			Log.Trace(TagString, $"{activity?.GetType()?.Name} is being paused");
        }
		
		public void OnActivityResumed(Activity activity)
		{
			CrossCurrentActivity.Current.Activity = activity;
			Log.Trace(TagString, $"{activity?.GetType()?.Name} is being resumed");
        }
		
		public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
		{
			Log.Trace(TagString, $"{activity?.GetType()?.Name}.OnActivitySaveInstanceState, Bundle is {outState}");
        }

		public void OnActivityStarted(Activity activity)
		{
			CrossCurrentActivity.Current.Activity = activity;
			Log.Trace(TagString, $"{activity?.GetType()?.Name} is being started");
        }

		public override void OnTrimMemory(TrimMemory level)
		{
			base.OnTrimMemory(level);
			if (!MemoryStatusShouldBeReported(level))
				return;

			// Reports from a fire-and-forget task, so OnTrimMemory does not wait for the analytics
			// call.
			Task.Run(async () => {

				if (Mvx.TryResolve<IWolfAnalytics>(out var analytics))
				{
					// Takes the activity name from Xamarin.Essentials rather than from
					// CrossCurrentActivity.
					var activityName = Xamarin.Essentials.Platform.CurrentActivity.GetType().Name;
					await analytics.MemoryStatusAlert(level.ToString(), activityName);
				}
			});
        }

		bool MemoryStatusShouldBeReported(TrimMemory memoryStatus)
		{
			// Android's trim levels are RunningModerate 5, RunningLow 10 and RunningCritical 15,
			// so the check amounts to level <= RunningCritical. UiHidden (20) and the background
			// levels are not reported.
			return (memoryStatus <= TrimMemory.RunningModerate || 
				   memoryStatus <= TrimMemory.RunningLow ||
				   memoryStatus <= TrimMemory.RunningCritical);
		}
    }
}
