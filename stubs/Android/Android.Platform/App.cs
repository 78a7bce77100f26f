// Stand-in for Android.App (Mono.Android): application, activity, fragment, dialog and service, with the
// lifecycle a host drives (Android.Runtime.HostEnvironment.Create/Start/Resume/... call the activity's
// On* methods, and the activity passes each step on to its fragments); fragment transactions run on the
// main loop and attach the fragment's view to its container; a dialog's Show/Dismiss list it as shown.
// The manifest attributes ([Activity], [Service], [IntentFilter], [MetaData], [Application]) only carry
// their values.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		Ok = -1,
	}

	[Register ("android/app/Application", DoNotGenerateAcw = true)]
	public partial class Application : ContextWrapper
	{
		static readonly MainLoopSynchronizationContext synchronizationContext = new MainLoopSynchronizationContext ();
		readonly List<IActivityLifecycleCallbacks> lifecycleCallbacks = new List<IActivityLifecycleCallbacks> ();

		public Application () : base ((Context) null) { }
		protected Application (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>The running application's context; none is running until the host sets it.</summary>
		public static Context Context { get; set; }

		/// <summary>Posts to the main loop.</summary>
		public static System.Threading.SynchronizationContext SynchronizationContext => synchronizationContext;

		public override Context ApplicationContext => this;

		public virtual void OnCreate () { }
		public virtual void OnTerminate () { }
		public virtual void OnLowMemory () { }
		public virtual void OnTrimMemory (TrimMemory level) { }
		public virtual void OnConfigurationChanged (Android.Content.Res.Configuration newConfig) { }

		public virtual void RegisterActivityLifecycleCallbacks (IActivityLifecycleCallbacks callback) { lock (lifecycleCallbacks) lifecycleCallbacks.Add (callback); }
		public virtual void UnregisterActivityLifecycleCallbacks (IActivityLifecycleCallbacks callback) { lock (lifecycleCallbacks) lifecycleCallbacks.Remove (callback); }
		public virtual void RegisterComponentCallbacks (IComponentCallbacks callback) { }

		internal static void Dispatch (Action<IActivityLifecycleCallbacks> call)
		{
			if (!(Context is Application app))
				return;
			IActivityLifecycleCallbacks [] callbacks;
			lock (app.lifecycleCallbacks)
				callbacks = app.lifecycleCallbacks.ToArray ();
			foreach (var callback in callbacks)
				call (callback);
		}

		[Register ("android/app/Application$ActivityLifecycleCallbacks", "", "Android.App.Application/IActivityLifecycleCallbacksInvoker")]
		public partial interface IActivityLifecycleCallbacks : IJavaObject
		{
			void OnActivityCreated (Activity activity, Bundle savedInstanceState);
			void OnActivityDestroyed (Activity activity);
			void OnActivityPaused (Activity activity);
			void OnActivityResumed (Activity activity);
			void OnActivitySaveInstanceState (Activity activity, Bundle outState);
			void OnActivityStarted (Activity activity);
			void OnActivityStopped (Activity activity);
		}

		sealed class MainLoopSynchronizationContext : System.Threading.SynchronizationContext
		{
			public override void Post (System.Threading.SendOrPostCallback d, object state) => new Handler (Looper.MainLooper).Post (() => d (state));

			public override void Send (System.Threading.SendOrPostCallback d, object state)
			{
				if (Looper.MainLooper.IsCurrentThread)
					d (state);
				else
					base.Send (d, state);
			}

			public override System.Threading.SynchronizationContext CreateCopy () => this;
		}
	}

	[Register ("android/content/ComponentCallbacks", "", "Android.Content.IComponentCallbacksInvoker")]
	public partial interface IComponentCallbacks : IJavaObject
	{
		void OnConfigurationChanged (Android.Content.Res.Configuration newConfig);
		void OnLowMemory ();
	}

	public enum TrimMemory
	{
		RunningCritical = 15,
		RunningLow = 10,
		RunningModerate = 5,
	}

	[Register ("android/app/Activity", DoNotGenerateAcw = true)]
	public partial class Activity : ContextThemeWrapper
	{
		Window window;
		FragmentManager fragmentManager;
		bool started;
		bool resumed;

		public Activity () : base (null) { }
		protected Activity (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual Intent Intent { get; set; }

		public virtual Window Window => window ?? (window = new PhoneWindow (this));

		public virtual LayoutInflater LayoutInflater => Window.LayoutInflater;

		public virtual IWindowManager WindowManager => WindowManagerImpl.Instance;

		public Application Application => ApplicationContext as Application;

		public virtual FragmentManager FragmentManager => fragmentManager ?? (fragmentManager = new FragmentManager (this, null));

		/// <summary>The view with focus; nothing has focus here.</summary>
		public virtual View CurrentFocus => null;

		public virtual bool IsFinishing { get; private set; }
		public virtual bool IsDestroyed { get; private set; }
		public virtual bool IsChangingConfigurations => false;
		public virtual bool IsTaskRoot => true;
		public virtual ActionBar ActionBar { get; private set; }
		public virtual void SetActionBar (Toolbar toolbar) => ActionBar = toolbar == null ? null : new ActionBar ();
		public virtual bool HasWindowFocus => resumed;
		internal bool IsCreated { get; private set; }
		internal bool IsStarted => started;
		internal bool IsResumed => resumed;
		public virtual ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
		public virtual string Title { get; set; }
		public virtual ComponentName CallingActivity => null;
		public virtual ComponentName ComponentName => new ComponentName (this, GetType ());
		public virtual string LocalClassName => GetType ().Name;

		internal Result ResultCode { get; private set; } = Result.Canceled;
		internal Intent ResultData { get; private set; }

		public void SetTitle (int titleId) => Title = GetString (titleId);

		public virtual void SetContentView (int layoutResID) => Window.SetContentView (layoutResID);

		public virtual void SetContentView (View view) => Window.SetContentView (view);

		public virtual void SetContentView (View view, ViewGroup.LayoutParams @params) => Window.SetContentView (view, @params);

		public virtual void AddContentView (View view, ViewGroup.LayoutParams @params) => Window.AddContentView (view, @params);

		public virtual View FindViewById (int id) => Window.FindViewById (id);

		public T FindViewById<T> (int id) where T : View => FindViewById (id) as T;

		public void RunOnUiThread (Action action)
		{
			if (Looper.MainLooper.IsCurrentThread)
				action ();
			else
				new Handler (Looper.MainLooper).Post (action);
		}

		public void RunOnUiThread (Java.Lang.IRunnable action) => RunOnUiThread (action.Run);

		public override void StartActivity (Intent intent) => StartActivityForResult (intent, -1);

		public override void StartActivity (Intent intent, Bundle options) => StartActivityForResult (intent, -1);

		public virtual void StartActivityForResult (Intent intent, int requestCode) => HostEnvironment.StartActivityHandler?.Invoke (this, intent, requestCode);

		public virtual void StartActivityForResult (Intent intent, int requestCode, Bundle options) => StartActivityForResult (intent, requestCode);

		public void StartActivityForResult (Type activityType, int requestCode) => StartActivityForResult (new Intent (this, activityType), requestCode);

		public void SetResult (Result resultCode) => SetResult (resultCode, null);

		public void SetResult (Result resultCode, Intent data)
		{
			ResultCode = resultCode;
			ResultData = data;
		}

		/// <summary>Marks the activity finishing and tells the host, which then pauses, stops and destroys it.</summary>
		public virtual void Finish ()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			HostEnvironment.FinishHandler?.Invoke (this);
		}

		public virtual void FinishAffinity () => Finish ();
		public virtual void FinishAndRemoveTask () => Finish ();
		public virtual void FinishAfterTransition () => Finish ();
		public virtual void Recreate () { }
		public virtual bool MoveTaskToBack (bool nonRoot) => false;
		public virtual void OverridePendingTransition (int enterAnim, int exitAnim) { }
		public bool RequestWindowFeature (WindowFeatures featureId) => Window.RequestFeature (featureId);
		public virtual void RequestPermissions (string [] permissions, int requestCode) => new Handler (Looper.MainLooper).Post (() => OnRequestPermissionsResult (requestCode, permissions, permissions.Select (p => Permission.Granted).ToArray ()));
		public virtual bool ShouldShowRequestPermissionRationale (string permission) => false;
		public virtual void InvalidateOptionsMenu () { }
		public virtual void SetVolumeControlStream (Android.Media.Stream streamType) { }
		public virtual void SetFinishOnTouchOutside (bool finish) { }

		protected virtual void OnCreate (Bundle savedInstanceState) { }
		protected virtual void OnPostCreate (Bundle savedInstanceState) { }
		protected virtual void OnStart () { }
		protected virtual void OnRestart () { }
		protected virtual void OnResume () { }
		protected virtual void OnPostResume () { }
		protected virtual void OnPause () { }
		protected virtual void OnStop () { }
		protected virtual void OnDestroy () { }
		protected virtual void OnNewIntent (Intent intent) { }
		protected virtual void OnActivityResult (int requestCode, Result resultCode, Intent data) { }
		protected virtual void OnSaveInstanceState (Bundle outState) { }
		protected virtual void OnRestoreInstanceState (Bundle savedInstanceState) { }
		public virtual void OnRestoreInstanceState (Bundle savedInstanceState, PersistableBundle persistentState) => OnRestoreInstanceState (savedInstanceState);
		protected virtual void OnUserLeaveHint () { }
		protected virtual void OnTitleChanged (Java.Lang.ICharSequence title, Android.Graphics.Color color) { }
		public virtual void OnAttachedToWindow () { }
		public virtual void OnDetachedFromWindow () { }
		public virtual void OnWindowFocusChanged (bool hasFocus) { }
		public virtual void OnConfigurationChanged (Android.Content.Res.Configuration newConfig) { }
		public virtual void OnLowMemory () { }
		public virtual void OnTrimMemory (TrimMemory level) { }
		public virtual void OnContentChanged () { }
		public virtual void OnAttachFragment (Fragment fragment) { }
		public virtual void OnUserInteraction () { }
		public virtual void OnRequestPermissionsResult (int requestCode, string [] permissions, Permission [] grantResults) { }
		public virtual bool OnCreateOptionsMenu (IMenu menu) => true;
		public virtual bool OnOptionsItemSelected (IMenuItem item) => false;
		public virtual bool OnKeyDown (Keycode keyCode, KeyEvent e) => false;
		public virtual bool OnKeyUp (Keycode keyCode, KeyEvent e) => false;
		public virtual bool OnKeyLongPress (Keycode keyCode, KeyEvent e) => false;
		public virtual bool DispatchKeyEvent (KeyEvent e) => e.Action == KeyEventActions.Down ? OnKeyDown (e.KeyCode, e) : OnKeyUp (e.KeyCode, e);
		public virtual bool DispatchTouchEvent (MotionEvent ev) => Window.DecorView.DispatchTouchEvent (ev) || OnTouchEvent (ev);
		public virtual bool OnTouchEvent (MotionEvent e) => false;

		/// <summary>Back: pops the fragment back stack if it holds anything, else finishes.</summary>
		public virtual void OnBackPressed ()
		{
			if (fragmentManager != null && fragmentManager.PopBackStackImmediate ())
				return;
			Finish ();
		}

		internal void PerformCreate (Bundle savedInstanceState)
		{
			OnCreate (savedInstanceState);
			IsCreated = true;
			Application.Dispatch (c => c.OnActivityCreated (this, savedInstanceState));
			fragmentManager?.MoveTo (FragmentManager.State.Created);
			if (savedInstanceState != null)
				OnRestoreInstanceState (savedInstanceState);
			OnPostCreate (savedInstanceState);
		}

		internal void PerformStart ()
		{
			started = true;
			OnStart ();
			Application.Dispatch (c => c.OnActivityStarted (this));
			fragmentManager?.MoveTo (FragmentManager.State.Started);
		}

		internal void PerformRestart ()
		{
			OnRestart ();
			PerformStart ();
		}

		internal void PerformResume ()
		{
			resumed = true;
			OnResume ();
			Application.Dispatch (c => c.OnActivityResumed (this));
			fragmentManager?.MoveTo (FragmentManager.State.Resumed);
			OnPostResume ();
			if (!Window.DecorView.IsAttachedToWindow) {
				Window.DecorView.DispatchAttachedToWindow ();
				OnAttachedToWindow ();
			}
			OnWindowFocusChanged (true);
		}

		internal void PerformPause ()
		{
			fragmentManager?.MoveTo (FragmentManager.State.Started);
			resumed = false;
			OnPause ();
			Application.Dispatch (c => c.OnActivityPaused (this));
			OnWindowFocusChanged (false);
		}

		internal void PerformStop ()
		{
			fragmentManager?.MoveTo (FragmentManager.State.Created);
			started = false;
			OnStop ();
			Application.Dispatch (c => c.OnActivityStopped (this));
		}

		internal void PerformDestroy ()
		{
			fragmentManager?.MoveTo (FragmentManager.State.Initial);
			IsDestroyed = true;
			OnDestroy ();
			Application.Dispatch (c => c.OnActivityDestroyed (this));
			if (Window.DecorView.IsAttachedToWindow) {
				Window.DecorView.DispatchDetachedFromWindow ();
				OnDetachedFromWindow ();
			}
		}

		internal void PerformNewIntent (Intent intent) => OnNewIntent (intent);

		internal void PerformSaveInstanceState (Bundle outState)
		{
			OnSaveInstanceState (outState);
			Application.Dispatch (c => c.OnActivitySaveInstanceState (this, outState));
		}

		internal void PerformBackPressed () => OnBackPressed ();

		internal void PerformActivityResult (int requestCode, Result resultCode, Intent data) => OnActivityResult (requestCode, resultCode, data);
	}

	[Register ("android/app/ActionBar", DoNotGenerateAcw = true)]
	public partial class ActionBar : Java.Lang.Object
	{
		internal ActionBar () { }
		public virtual string Title { get; set; }
		public virtual bool IsShowing { get; private set; } = true;
		public virtual void Show () => IsShowing = true;
		public virtual void Hide () => IsShowing = false;
		public virtual void SetDisplayHomeAsUpEnabled (bool showHomeAsUp) { }
		public virtual void SetDisplayShowTitleEnabled (bool showTitle) { }
	}

	[Register ("android/app/Service", DoNotGenerateAcw = true)]
	public abstract partial class Service : ContextWrapper
	{
		protected Service () : base ((Context) null) { }
		protected Service (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public Application Application => ApplicationContext as Application;

		public virtual void OnCreate () { }
		public virtual StartCommandResult OnStartCommand (Intent intent, StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
		public abstract IBinder OnBind (Intent intent);
		public virtual bool OnUnbind (Intent intent) => false;
		public virtual void OnDestroy () { }
		public virtual void OnTaskRemoved (Intent rootIntent) { }
		public virtual void OnLowMemory () { }
		public virtual void OnTrimMemory (TrimMemory level) { }
		public virtual void OnConfigurationChanged (Android.Content.Res.Configuration newConfig) { }
		public void StartForeground (int id, Notification notification) { }
		public void StopForeground (bool removeNotification) { }
		public void StopForeground (StopForegroundFlags flags) { }
		public void StopSelf () => HostEnvironment.StopServiceHandler?.Invoke (this, new Intent (this, GetType ()));
		public void StopSelf (int startId) => StopSelf ();
		public bool StopSelfResult (int startId) { StopSelf (); return true; }
	}

	public enum StartCommandResult
	{
		Sticky = 1,
	}

	[Flags]
	public enum StartCommandFlags
	{
		Redelivery = 1,
	}

	[Flags]
	public enum StopForegroundFlags
	{
		Remove = 1,
	}

	[Register ("android/app/PendingIntent", DoNotGenerateAcw = true)]
	public sealed partial class PendingIntent : Java.Lang.Object
	{
		internal PendingIntent (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/app/Notification", DoNotGenerateAcw = true)]
	public partial class Notification : Java.Lang.Object
	{
		public Notification () { }
	}

	// ---- manifest attributes: they only carry their values ----

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed partial class ActivityAttribute : Attribute
	{
		public bool AllowEmbedded { get; set; }
		public bool AllowTaskReparenting { get; set; }
		public bool AlwaysRetainTaskState { get; set; }
		public bool AutoRemoveFromRecents { get; set; }
		public string Banner { get; set; }
		public bool ClearTaskOnLaunch { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public string Description { get; set; }
		public bool DirectBootAware { get; set; }
		public bool Enabled { get; set; }
		public bool ExcludeFromRecents { get; set; }
		public bool Exported { get; set; }
		public bool FinishOnCloseSystemDialogs { get; set; }
		public bool FinishOnTaskLaunch { get; set; }
		public bool HardwareAccelerated { get; set; }
		public string Icon { get; set; }
		public bool Immersive { get; set; }
		public string Label { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public string Logo { get; set; }
		public bool MainLauncher { get; set; }
		public int MaxRecents { get; set; }
		public bool MultiProcess { get; set; }
		public string Name { get; set; }
		public bool NoHistory { get; set; }
		public Type ParentActivity { get; set; }
		public string Permission { get; set; }
		public string Process { get; set; }
		public bool ResizeableActivity { get; set; }
		public string RoundIcon { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public bool ShowForAllUsers { get; set; }
		public bool ShowWhenLocked { get; set; }
		public bool StateNotNeeded { get; set; }
		public bool SupportsPictureInPicture { get; set; }
		public string TaskAffinity { get; set; }
		public string Theme { get; set; }
		public bool TurnScreenOn { get; set; }
		public UiOptions UiOptions { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	[AttributeUsage (AttributeTargets.Assembly | AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed partial class ApplicationAttribute : Attribute
	{
		public bool AllowBackup { get; set; }
		public bool AllowClearUserData { get; set; }
		public bool AllowTaskReparenting { get; set; }
		public Type BackupAgent { get; set; }
		public string Banner { get; set; }
		public bool Debuggable { get; set; }
		public string Description { get; set; }
		public bool DirectBootAware { get; set; }
		public bool Enabled { get; set; }
		public bool ExtractNativeLibs { get; set; }
		public bool FullBackupContent { get; set; }
		public bool HardwareAccelerated { get; set; }
		public string Icon { get; set; }
		public bool KillAfterRestore { get; set; }
		public string Label { get; set; }
		public bool LargeHeap { get; set; }
		public string Logo { get; set; }
		public Type ManageSpaceActivity { get; set; }
		public string Name { get; set; }
		public string NetworkSecurityConfig { get; set; }
		public string Permission { get; set; }
		public bool Persistent { get; set; }
		public string Process { get; set; }
		public bool RequestLegacyExternalStorage { get; set; }
		public bool ResizeableActivity { get; set; }
		public bool RestoreAnyVersion { get; set; }
		public string RoundIcon { get; set; }
		public bool SupportsRtl { get; set; }
		public string TaskAffinity { get; set; }
		public string Theme { get; set; }
		public UiOptions UiOptions { get; set; }
		public bool UsesCleartextTraffic { get; set; }
		public bool VMSafeMode { get; set; }
	}

	public enum UiOptions
	{
		None = 0,
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed partial class ServiceAttribute : Attribute
	{
		public bool DirectBootAware { get; set; }
		public bool Enabled { get; set; }
		public bool Exported { get; set; }
		public ForegroundService ForegroundServiceType { get; set; }
		public string Icon { get; set; }
		public bool IsolatedProcess { get; set; }
		public string Label { get; set; }
		public string Name { get; set; }
		public string Permission { get; set; }
		public string Process { get; set; }
		public bool StopWithTask { get; set; }
		public string Description { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public sealed partial class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute (string [] actions)
		{
			Actions = actions;
		}

		public string [] Actions { get; }
		public bool AutoVerify { get; set; }
		public string [] Categories { get; set; }
		public string DataHost { get; set; }
		public string [] DataHosts { get; set; }
		public string DataMimeType { get; set; }
		public string [] DataMimeTypes { get; set; }
		public string DataPath { get; set; }
		public string [] DataPaths { get; set; }
		public string DataPathPattern { get; set; }
		public string [] DataPathPatterns { get; set; }
		public string DataPathPrefix { get; set; }
		public string [] DataPathPrefixes { get; set; }
		public string DataPort { get; set; }
		public string [] DataPorts { get; set; }
		public string DataScheme { get; set; }
		public string [] DataSchemes { get; set; }
		public string Icon { get; set; }
		public string Label { get; set; }
		public int Priority { get; set; }
		public string RoundIcon { get; set; }
	}

	[AttributeUsage (AttributeTargets.Assembly | AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public sealed partial class MetaDataAttribute : Attribute
	{
		public MetaDataAttribute (string name)
		{
			Name = name;
		}

		public string Name { get; }
		public string Resource { get; set; }
		public string Value { get; set; }
	}

	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed partial class UsesPermissionAttribute : Attribute
	{
		public UsesPermissionAttribute () { }
		public UsesPermissionAttribute (string name) { Name = name; }
		public string Name { get; set; }
		public int MaxSdkVersion { get; set; }
	}

	[AttributeUsage (AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed partial class UsesFeatureAttribute : Attribute
	{
		public UsesFeatureAttribute () { }
		public UsesFeatureAttribute (string name) { Name = name; }
		public string Name { get; set; }
		public bool Required { get; set; }
		public int GLESVersion { get; set; }
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum ConfigChanges
	{
		Touchscreen = 8,
		Keyboard = 16,
		KeyboardHidden = 32,
		Navigation = 64,
		Orientation = 128,
		ScreenLayout = 256,
		UiMode = 512,
		ScreenSize = 1024,
		SmallestScreenSize = 2048,
		Density = 4096,
		FontScale = 1073741824,
	}

	public enum ScreenOrientation
	{
		Unspecified = -1,
		Landscape = 0,
		Portrait = 1,
		Behind = 3,
		SensorLandscape = 6,
		SensorPortrait = 7,
	}

	public enum LaunchMode
	{
		SingleTop = 1,
		SingleTask = 2,
	}

	public enum Permission
	{
		Granted = 0,
	}

	[Flags]
	public enum ForegroundService
	{
		TypeNone = 0,
	}

	[Register ("android/content/pm/ApplicationInfo", DoNotGenerateAcw = true)]
	public partial class ApplicationInfo : Java.Lang.Object
	{
		public ApplicationInfo () { }
		public string PackageName { get; set; }
		public string DataDir { get; set; }
		public Bundle MetaData { get; set; }
		public int TargetSdkVersion { get; set; } = 29;
		public ApplicationInfoFlags Flags { get; set; }
	}

	[Flags]
	public enum ApplicationInfoFlags
	{
		System = 1,
	}
}
