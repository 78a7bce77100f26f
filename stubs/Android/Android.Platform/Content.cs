// Stand-in for Android.Content (Mono.Android): contexts, intents, receivers, shared preferences. The app's
// folders and preferences are files under the host's data folder (Android.Runtime.HostEnvironment);
// starting an activity or service goes to the host's handler; a broadcast reaches the receivers registered
// for its action; the system services here are the layout inflater and the window manager (others: null).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
	public enum FileCreationMode
	{
		Private = 0,
		Append = 32768,
	}

	[Flags]
	public enum Bind
	{
		AutoCreate = 1,
	}

	[Register ("android/content/Context", DoNotGenerateAcw = true)]
	public abstract partial class Context : Java.Lang.Object
	{
		public const string ActivityService = "activity";
		public const string AlarmService = "alarm";
		public const string AudioService = "audio";
		public const string CaptioningService = "captioning";
		public const string ClipboardService = "clipboard";
		public const string ConnectivityService = "connectivity";
		public const string InputMethodService = "input_method";
		public const string LayoutInflaterService = "layout_inflater";
		public const string LocationService = "location";
		public const string NotificationService = "notification";
		public const string PowerService = "power";
		public const string UsbService = "usb";
		public const string WifiService = "wifi";
		public const string WindowService = "window";

		protected Context () { }
		protected Context (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public abstract Context ApplicationContext { get; }

		public abstract Android.Content.PM.PackageManager PackageManager { get; }

		/// <summary>The system service of that name: the layout inflater; others do not run here (null).</summary>
		public abstract Java.Lang.Object GetSystemService (string name);

		public abstract Intent RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter);

		public abstract void UnregisterReceiver (BroadcastReceiver receiver);

		public virtual string PackageName => HostEnvironment.PackageName;

		public virtual Android.Content.Res.Resources Resources => Android.Content.Res.Resources.App;

		public virtual Android.Content.Res.Resources.Theme Theme => Resources.NewTheme ();

		/// <summary>
		/// Does nothing in this stub, unlike Android, where the theme set here becomes the
		/// context's theme; the Theme property above builds a new theme from Resources on each
		/// call, so a theme set here never shows up there.
		/// </summary>
		public virtual void SetTheme (int resid) { }

		public virtual Android.Content.Res.AssetManager Assets => Android.Content.Res.AssetManager.App;

		public virtual ContentResolver ContentResolver => ContentResolver.App;

		public virtual Looper MainLooper => Looper.MainLooper;

		public virtual Android.Content.PM.ApplicationInfo ApplicationInfo => new Android.Content.PM.ApplicationInfo { PackageName = PackageName, DataDir = HostEnvironment.DataFolder };

		public string GetString (int resId) => Resources.GetString (resId);

		public string GetString (int resId, params Java.Lang.Object [] formatArgs) => Resources.GetString (resId, formatArgs);

		public Java.Lang.ICharSequence GetText (int resId) => Resources.GetTextFormatted (resId);

		public Android.Graphics.Color GetColor (int id) => Resources.GetColor (id, Theme);

		public Android.Graphics.Drawables.Drawable GetDrawable (int id) => Resources.GetDrawable (id, Theme);

		public Android.Content.Res.ColorStateList GetColorStateList (int id) => Resources.GetColorStateList (id, Theme);

		public Android.Content.Res.TypedArray ObtainStyledAttributes (int [] attrs) => ObtainStyledAttributes (null, attrs, 0, 0);

		/// <summary>
		/// The style resource resid is ignored in this stub, unlike Android, which reads the
		/// attribute values from that style.
		/// </summary>
		public Android.Content.Res.TypedArray ObtainStyledAttributes (int resid, int [] attrs) => ObtainStyledAttributes (null, attrs, 0, 0);

		public Android.Content.Res.TypedArray ObtainStyledAttributes (Android.Util.IAttributeSet set, int [] attrs) => ObtainStyledAttributes (set, attrs, 0, 0);

		/// <summary>The attributes of a styleable set that the attribute set (a layout element) gives.</summary>
		public Android.Content.Res.TypedArray ObtainStyledAttributes (Android.Util.IAttributeSet set, int [] attrs, int defStyleAttr, int defStyleRes)
			=> new Android.Content.Res.TypedArray (Resources, set, attrs);

		public virtual void StartActivity (Intent intent) => HostEnvironment.StartActivityHandler?.Invoke (this, intent, -1);

		/// <summary>
		/// The options bundle is dropped in this stub, while Android applies it to the launch.
		/// </summary>
		public virtual void StartActivity (Intent intent, Bundle options) => StartActivity (intent);

		public void StartActivity (Type type) => StartActivity (new Intent (this, type));

		public virtual void StartActivities (Intent [] intents)
		{
			foreach (var intent in intents)
				StartActivity (intent);
		}

		public virtual ComponentName StartService (Intent service)
		{
			HostEnvironment.StartServiceHandler?.Invoke (this, service);
			// Gives back the intent's own component even when no host handler is set, whereas
			// Android gives the component of the service actually started, or null if none
			// matches.
			return service.Component;
		}

		public virtual ComponentName StartForegroundService (Intent service) => StartService (service);

		public virtual bool StopService (Intent name)
		{
			HostEnvironment.StopServiceHandler?.Invoke (this, name);
			// The result only says whether the host has a stop handler, whereas Android reports
			// whether a running service was actually stopped.
			return HostEnvironment.StopServiceHandler != null;
		}

		/// <summary>Binds to a service: the host's handler binds the services it stands in for (another app's); else nothing is bound.</summary>
		public virtual bool BindService (Intent service, IServiceConnection conn, Bind flags) => HostEnvironment.BindServiceHandler?.Invoke (this, service, conn) ?? false;

		/// <summary>
		/// Does nothing in this stub, while Android ends the binding for this connection.
		/// </summary>
		public virtual void UnbindService (IServiceConnection conn) { }

		/// <summary>Sends the intent to the receivers registered for its action, on the main loop.</summary>
		public virtual void SendBroadcast (Intent intent) => ContextWrapper.Broadcast (this, intent);

		/// <summary>
		/// The receiver permission is ignored in this stub, so every matching receiver gets the
		/// intent, unlike Android.
		/// </summary>
		public virtual void SendBroadcast (Intent intent, string receiverPermission) => SendBroadcast (intent);

		public virtual Java.IO.File FilesDir => new Java.IO.File (HostEnvironment.Folder ("files"));

		public virtual Java.IO.File CacheDir => new Java.IO.File (HostEnvironment.Folder ("cache"));

		public virtual Java.IO.File DataDir => new Java.IO.File (HostEnvironment.Folder ());

		public virtual Java.IO.File NoBackupFilesDir => new Java.IO.File (HostEnvironment.Folder ("no_backup"));

		public virtual Java.IO.File ExternalCacheDir => new Java.IO.File (HostEnvironment.Folder ("external", "cache"));

		public virtual Java.IO.File GetExternalFilesDir (string type)
			=> new Java.IO.File (type == null ? HostEnvironment.Folder ("external", "files") : HostEnvironment.Folder ("external", "files", type));

		public virtual Java.IO.File [] GetExternalFilesDirs (string type) => new [] { GetExternalFilesDir (type) };

		/// <summary>
		/// The creation mode is ignored in this stub.
		/// </summary>
		public virtual Java.IO.File GetDir (string name, FileCreationMode mode) => new Java.IO.File (HostEnvironment.Folder ("app_" + name));

		public virtual Java.IO.File GetDatabasePath (string name) => new Java.IO.File (System.IO.Path.Combine (HostEnvironment.Folder ("databases"), name));

		public virtual System.IO.Stream OpenFileOutput (string name, FileCreationMode mode)
			=> new System.IO.FileStream (System.IO.Path.Combine (HostEnvironment.Folder ("files"), name), mode == FileCreationMode.Append ? System.IO.FileMode.Append : System.IO.FileMode.Create);

		public virtual System.IO.Stream OpenFileInput (string name)
		{
			var path = System.IO.Path.Combine (HostEnvironment.Folder ("files"), name);
			if (!System.IO.File.Exists (path))
				throw new Java.IO.FileNotFoundException (path);
			return System.IO.File.OpenRead (path);
		}

		public virtual bool DeleteFile (string name)
		{
			var path = System.IO.Path.Combine (HostEnvironment.Folder ("files"), name);
			if (!System.IO.File.Exists (path))
				return false;
			System.IO.File.Delete (path);
			return true;
		}

		/// <summary>Preferences kept in shared_prefs/NAME.xml under the data folder.</summary>
		public virtual ISharedPreferences GetSharedPreferences (string name, FileCreationMode mode) => SharedPreferences.Get (name);

		/// <summary>Every permission is granted here.</summary>
		public virtual Android.Content.PM.Permission CheckSelfPermission (string permission) => Android.Content.PM.Permission.Granted;

		public virtual Android.Content.PM.Permission CheckCallingOrSelfPermission (string permission) => Android.Content.PM.Permission.Granted;
	}

	/// <summary>The system's sticky broadcasts by action (their current intent), e.g. Wi-Fi's state.</summary>
	static class StickyBroadcasts
	{
		internal static readonly Dictionary<string, Func<Intent>> All = new Dictionary<string, Func<Intent>> ();
	}

	[Register ("android/content/ContextWrapper", DoNotGenerateAcw = true)]
	public partial class ContextWrapper : Context
	{
		static readonly Android.Content.PM.PackageManager packageManager = new Android.Content.PM.PackageManager ();
		static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>> ();

		Context baseContext;
		readonly HashSet<BroadcastReceiver> registeredReceivers = new HashSet<BroadcastReceiver> ();
		Android.Views.LayoutInflater inflater;

		public ContextWrapper (Context baseContext)
		{
			this.baseContext = baseContext;
		}

		protected ContextWrapper (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual Context BaseContext => baseContext;

		protected virtual void AttachBaseContext (Context @base) => baseContext = @base;

		public override Context ApplicationContext => baseContext?.ApplicationContext ?? Application.Context ?? this;

		public override Android.Content.PM.PackageManager PackageManager => baseContext?.PackageManager ?? packageManager;

		public override Java.Lang.Object GetSystemService (string name)
		{
			if (name == LayoutInflaterService)
				return inflater ?? (inflater = new Android.Views.PhoneLayoutInflater (this));
			if (name == WindowService)
				return Android.Views.WindowManagerImpl.Instance;
			return baseContext?.GetSystemService (name) ?? SystemService (name);
		}

		/// <summary>Registers a receiver for the filter's broadcasts; a sticky one the filter takes is returned and
		/// delivered to it at once (from the main loop), as Android does.</summary>
		public override Intent RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter)
		{
			lock (registeredReceivers)
				registeredReceivers.Add (receiver);
			lock (receivers)
				receivers.Add (new KeyValuePair<BroadcastReceiver, IntentFilter> (receiver, filter));
			var sticky = StickyBroadcasts.All.Where (s => filter?.HasAction (s.Key) == true).Select (s => s.Value ()).FirstOrDefault ();
			if (sticky != null && receiver != null)
				new Handler (Looper.MainLooper).Post (() => receiver.OnReceive (this, sticky));
			return sticky;
		}

		public virtual Intent RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter, ActivityFlags flags) => RegisterReceiver (receiver, filter);

		/// <summary>Unregisters a receiver; one not registered is an IllegalArgumentException, as on Android.</summary>
		public override void UnregisterReceiver (BroadcastReceiver receiver)
		{
			lock (registeredReceivers)
				if (!registeredReceivers.Remove (receiver))
					throw new Java.Lang.IllegalArgumentException ("Receiver not registered: " + receiver);
			lock (receivers)
				receivers.RemoveAll (r => r.Key == receiver);
		}

		/// <summary>
		/// Receivers are called in order of registration, and the filter's Priority plays no part
		/// in this stub, unlike Android's ordered broadcasts.
		/// </summary>
		internal static void Broadcast (Context context, Intent intent)
		{
			List<BroadcastReceiver> targets;
			lock (receivers)
				targets = receivers.Where (r => r.Value.Matches (intent)).Select (r => r.Key).ToList ();
			var handler = new Handler (Looper.MainLooper);
			foreach (var receiver in targets)
				handler.Post (() => receiver.OnReceive (context, intent));
		}
	}

	[Flags]
	public enum ActivityFlags
	{
		ClearTask = 32768,
		ClearTop = 67108864,
		NewTask = 268435456,
	}

	[Register ("android/content/ComponentName", DoNotGenerateAcw = true)]
	public sealed partial class ComponentName : Java.Lang.Object
	{
		// a Java object, as StartService's answer is on Android (the app takes a zero handle for no service)
		public ComponentName (string pkg, string cls) : base (Java.Interop.JniManagedClasses.NewHandle (), JniHandleOwnership.DoNotTransfer)
		{
			PackageName = pkg;
			ClassName = cls;
		}

		public ComponentName (Context pkg, string cls) : this (pkg?.PackageName, cls) { }

		public ComponentName (Context pkg, Type cls) : this (pkg?.PackageName, cls.FullName) { }

		public ComponentName (Context pkg, Java.Lang.Class cls) : this (pkg?.PackageName, cls?.ToString ()) { }

		public string PackageName { get; }
		public string ClassName { get; }
		/// <summary>
		/// Always the full class name in this stub, whereas Android drops the package prefix when
		/// the class name starts with it.
		/// </summary>
		public string ShortClassName => ClassName;
		public string FlattenToString () => PackageName + "/" + ClassName;
	}

	[Register ("android/content/Intent", DoNotGenerateAcw = true)]
	public partial class Intent : Java.Lang.Object, IParcelable
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionSendto = "android.intent.action.SENDTO";
		public const string ActionLocaleChanged = "android.intent.action.LOCALE_CHANGED";
		public const string ActionTimezoneChanged = "android.intent.action.TIMEZONE_CHANGED";
		public const string ActionHeadsetPlug = "android.intent.action.HEADSET_PLUG";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string CategoryDefault = "android.intent.category.DEFAULT";
		public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraTitle = "android.intent.extra.TITLE";
		public const string ExtraIntent = "android.intent.extra.INTENT";

		Bundle extras;
		readonly List<string> categories = new List<string> ();

		public Intent () { }
		public Intent (string action) { Action = action; }
		public Intent (string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		public Intent (Context packageContext, Type type) { SetClass (packageContext, type); }
		public Intent (Context packageContext, Java.Lang.Class cls) { Component = new ComponentName (packageContext, cls); }
		public Intent (Intent o)
		{
			Action = o.Action;
			Data = o.Data;
			Type = o.Type;
			Flags = o.Flags;
			Component = o.Component;
			ComponentType = o.ComponentType;
			Package = o.Package;
			categories.AddRange (o.categories);
			if (o.extras != null)
				extras = new Bundle (o.extras);
		}
		public Intent (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		internal Type ComponentType { get; private set; }

		public virtual string Action { get; set; }
		public virtual Android.Net.Uri Data { get; set; }
		public virtual string DataString => Data?.ToString ();
		public virtual string Type { get; set; }
		public virtual string Package { get; set; }
		public virtual ActivityFlags Flags { get; set; }
		public virtual ComponentName Component { get; set; }
		public virtual ICollection<string> Categories => categories;
		public virtual Bundle Extras => extras == null ? null : new Bundle (extras);

		Bundle ExtrasForWrite => extras ?? (extras = new Bundle ());

		public virtual Intent SetAction (string action) { Action = action; return this; }
		public virtual Intent SetData (Android.Net.Uri data) { Data = data; return this; }
		public virtual Intent SetType (string type) { Type = type; return this; }
		public virtual Intent SetDataAndType (Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
		public virtual Intent SetPackage (string packageName) { Package = packageName; return this; }
		public virtual Intent SetFlags (ActivityFlags flags) { Flags = flags; return this; }
		public virtual Intent AddFlags (ActivityFlags flags) { Flags |= flags; return this; }
		public virtual Intent AddCategory (string category) { categories.Add (category); return this; }
		public virtual bool HasCategory (string category) => categories.Contains (category);
		public virtual Intent SetComponent (ComponentName component) { Component = component; ComponentType = null; return this; }
		public virtual Intent SetClassName (Context packageContext, string className) => SetComponent (new ComponentName (packageContext, className));
		public virtual Intent SetClassName (string packageName, string className) => SetComponent (new ComponentName (packageName, className));

		public Intent SetClass (Context packageContext, Type type)
		{
			Component = new ComponentName (packageContext, type);
			ComponentType = type;
			return this;
		}

		public static Intent CreateChooser (Intent target, string title) => new Intent (ActionChooser).PutExtra (ExtraIntent, target).PutExtra (ExtraTitle, title);

		public static Intent CreateChooser (Intent target, Java.Lang.ICharSequence title) => CreateChooser (target, title?.ToString ());

		public virtual bool HasExtra (string name) => extras != null && extras.ContainsKey (name);
		public virtual void RemoveExtra (string name) => extras?.Remove (name);
		public virtual Intent PutExtras (Bundle bundle) { ExtrasForWrite.PutAll (bundle); return this; }
		public virtual Intent PutExtras (Intent src) { if (src.extras != null) ExtrasForWrite.PutAll (src.extras); return this; }
		public virtual Intent ReplaceExtras (Bundle bundle) { extras = bundle == null ? null : new Bundle (bundle); return this; }

		public virtual Intent PutExtra (string name, string value) { ExtrasForWrite.PutString (name, value); return this; }
		public virtual Intent PutExtra (string name, int value) { ExtrasForWrite.PutInt (name, value); return this; }
		public virtual Intent PutExtra (string name, long value) { ExtrasForWrite.PutLong (name, value); return this; }
		public virtual Intent PutExtra (string name, bool value) { ExtrasForWrite.PutBoolean (name, value); return this; }
		public virtual Intent PutExtra (string name, double value) { ExtrasForWrite.PutDouble (name, value); return this; }
		public virtual Intent PutExtra (string name, float value) { ExtrasForWrite.PutFloat (name, value); return this; }
		public virtual Intent PutExtra (string name, Bundle value) { ExtrasForWrite.PutBundle (name, value); return this; }
		public virtual Intent PutExtra (string name, IParcelable value) { ExtrasForWrite.PutParcelable (name, value); return this; }
		public virtual Intent PutExtra (string name, string [] value) { ExtrasForWrite.PutStringArray (name, value); return this; }
		public virtual Intent PutExtra (string name, int [] value) { ExtrasForWrite.PutIntArray (name, value); return this; }
		public virtual Intent PutExtra (string name, Java.IO.ISerializable value) { ExtrasForWrite.PutSerializable (name, value); return this; }
		public virtual Intent PutStringArrayListExtra (string name, IList<string> value) { ExtrasForWrite.PutStringArrayList (name, value); return this; }

		public virtual string GetStringExtra (string name) => extras?.GetString (name);
		public virtual int GetIntExtra (string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt (name, defaultValue);
		public virtual long GetLongExtra (string name, long defaultValue) => extras == null ? defaultValue : extras.GetLong (name, defaultValue);
		public virtual bool GetBooleanExtra (string name, bool defaultValue) => extras == null ? defaultValue : extras.GetBoolean (name, defaultValue);
		public virtual double GetDoubleExtra (string name, double defaultValue) => extras == null ? defaultValue : extras.GetDouble (name, defaultValue);
		public virtual float GetFloatExtra (string name, float defaultValue) => extras == null ? defaultValue : extras.GetFloat (name, defaultValue);
		public virtual Bundle GetBundleExtra (string name) => extras?.GetBundle (name);
		public virtual string [] GetStringArrayExtra (string name) => extras?.GetStringArray (name);
		public virtual int [] GetIntArrayExtra (string name) => extras?.GetIntArray (name);
		public virtual IList<string> GetStringArrayListExtra (string name) => extras?.GetStringArrayList (name);
		public virtual Java.Lang.Object GetParcelableExtra (string name) => extras?.GetParcelable (name);
		public virtual Java.IO.ISerializable GetSerializableExtra (string name) => extras?.GetSerializable (name);
		public virtual short GetShortExtra (string name, short defaultValue) => extras == null ? defaultValue : extras.GetShort (name);

		/// <summary>The activity that would handle the intent: no other app is installed here, so only the app's own named class.</summary>
		public virtual ComponentName ResolveActivity (Android.Content.PM.PackageManager pm) => ComponentType != null ? Component : null;
	}

	[Register ("android/content/IntentFilter", DoNotGenerateAcw = true)]
	public partial class IntentFilter : Java.Lang.Object
	{
		readonly List<string> actions = new List<string> ();
		readonly List<string> categories = new List<string> ();

		public IntentFilter () { }

		public IntentFilter (string action)
		{
			actions.Add (action);
		}

		/// <summary>
		/// The data type is dropped in this stub, while on Android it is added to the filter and
		/// takes part in matching.
		/// </summary>
		public IntentFilter (string action, string dataType) : this (action) { }

		public virtual int Priority { get; set; }

		public void AddAction (string action) => actions.Add (action);

		public void AddCategory (string category) => categories.Add (category);

		/// <summary>
		/// Does nothing in this stub, unlike Android, where the scheme is added to the filter and
		/// limits which intents match.
		/// </summary>
		public void AddDataScheme (string scheme) { }

		public bool HasAction (string action) => actions.Contains (action);

		public int CountActions () => actions.Count;

		public string GetAction (int index) => actions [index];

		/// <summary>
		/// Only the action is compared in this stub: categories added to the filter, data and type
		/// play no part, while Android checks all of them.
		/// </summary>
		internal bool Matches (Intent intent) => intent.Action != null && actions.Contains (intent.Action);
	}

	[Register ("android/content/BroadcastReceiver", DoNotGenerateAcw = true)]
	public abstract partial class BroadcastReceiver : Java.Lang.Object
	{
		protected BroadcastReceiver () { }
		protected BroadcastReceiver (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public abstract void OnReceive (Context context, Intent intent);

		public Result ResultCode { get; set; }
		public string ResultData { get; set; }
		/// <summary>
		/// Always false in this stub, since broadcasts here are never ordered.
		/// </summary>
		public bool IsOrderedBroadcast => false;
		/// <summary>
		/// Does nothing in this stub, unlike Android, where it stops an ordered broadcast from
		/// reaching later receivers.
		/// </summary>
		public void AbortBroadcast () { }
		public PendingResult GoAsync () => new PendingResult ();

		public partial class PendingResult : Java.Lang.Object
		{
			/// <summary>
			/// Does nothing in this stub, while on Android it ends the pending broadcast.
			/// </summary>
			public void Finish () { }
		}
	}

	[Register ("android/content/ServiceConnection", "", "Android.Content.IServiceConnectionInvoker")]
	public partial interface IServiceConnection : IJavaObject
	{
		void OnServiceConnected (ComponentName name, IBinder service);
		void OnServiceDisconnected (ComponentName name);
	}

	[Register ("android/content/ContentResolver", DoNotGenerateAcw = true)]
	public partial class ContentResolver : Java.Lang.Object
	{
		internal static readonly ContentResolver App = new ContentResolver ();

		ContentResolver () { }

		/// <summary>No content provider runs here: no stream.</summary>
		public System.IO.Stream OpenInputStream (Android.Net.Uri uri) => null;

		public System.IO.Stream OpenOutputStream (Android.Net.Uri uri) => null;

		public Android.Database.ICursor Query (Android.Net.Uri uri, string [] projection, string selection, string [] selectionArgs, string sortOrder) => null;
	}

	[Register ("android/content/DialogInterface", "", "Android.Content.IDialogInterfaceInvoker")]
	public partial interface IDialogInterface : IJavaObject
	{
		void Cancel ();
		void Dismiss ();
	}

	public partial class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs (int which) { Which = which; }
		public int Which { get; }
	}

	[Register ("android/content/DialogInterface$OnClickListener", "", "Android.Content.IDialogInterfaceOnClickListenerInvoker")]
	public partial interface IDialogInterfaceOnClickListener : IJavaObject
	{
		void OnClick (IDialogInterface dialog, int which);
	}

	[Register ("android/content/DialogInterface$OnDismissListener", "", "Android.Content.IDialogInterfaceOnDismissListenerInvoker")]
	public partial interface IDialogInterfaceOnDismissListener : IJavaObject
	{
		void OnDismiss (IDialogInterface dialog);
	}

	[Register ("android/content/DialogInterface$OnCancelListener", "", "Android.Content.IDialogInterfaceOnCancelListenerInvoker")]
	public partial interface IDialogInterfaceOnCancelListener : IJavaObject
	{
		void OnCancel (IDialogInterface dialog);
	}

	[Register ("android/content/DialogInterface$OnShowListener", "", "Android.Content.IDialogInterfaceOnShowListenerInvoker")]
	public partial interface IDialogInterfaceOnShowListener : IJavaObject
	{
		void OnShow (IDialogInterface dialog);
	}

	[Register ("android/content/DialogInterface$OnKeyListener", "", "Android.Content.IDialogInterfaceOnKeyListenerInvoker")]
	public partial interface IDialogInterfaceOnKeyListener : IJavaObject
	{
		bool OnKey (IDialogInterface dialog, Android.Views.Keycode keyCode, Android.Views.KeyEvent e);
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
	public sealed partial class BroadcastReceiverAttribute : Attribute
	{
		public bool Enabled { get; set; }
		public bool Exported { get; set; }
		public string Icon { get; set; }
		public string Label { get; set; }
		public string Name { get; set; }
		public string Permission { get; set; }
		public string Description { get; set; }
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum PackageInfoFlags
	{
		MetaData = 128,
	}

	/// <summary>The installed packages: only the app itself is installed here; no intent resolves to another app.</summary>
	[Register ("android/content/pm/PackageManager", DoNotGenerateAcw = true)]
	public partial class PackageManager : Java.Lang.Object
	{
		internal PackageManager () { }

		public virtual IList<ResolveInfo> QueryIntentActivities (Intent intent, PackageInfoFlags flags) => new List<ResolveInfo> ();

		/// <summary>The services of other apps that take the intent: those the host stands in for.</summary>
		public virtual IList<ResolveInfo> QueryIntentServices (Intent intent, PackageInfoFlags flags) => HostEnvironment.QueryServicesHandler?.Invoke (intent) ?? new List<ResolveInfo> ();

		/// <summary>
		/// Null even for the app's own package, unlike Android, which gives that package's launch
		/// intent when it has a launcher activity.
		/// </summary>
		public virtual Intent GetLaunchIntentForPackage (string packageName) => null;

		/// <summary>The app's own package (version from the host); any other is NameNotFoundException.</summary>
		public virtual PackageInfo GetPackageInfo (string packageName, PackageInfoFlags flags)
		{
			if (packageName != HostEnvironment.PackageName)
				throw new NameNotFoundException (packageName);
			return new PackageInfo { PackageName = packageName, VersionName = HostEnvironment.VersionName, VersionCode = HostEnvironment.VersionCode, LongVersionCode = HostEnvironment.VersionCode };
		}

		public virtual ApplicationInfo GetApplicationInfo (string packageName, PackageInfoFlags flags)
		{
			if (packageName != HostEnvironment.PackageName)
				throw new NameNotFoundException (packageName);
			return new ApplicationInfo { PackageName = packageName, DataDir = HostEnvironment.DataFolder, MetaData = new Bundle () };
		}

		/// <summary>
		/// Always false in this stub, so no system feature is ever reported as present.
		/// </summary>
		public virtual bool HasSystemFeature (string name) => false;

		[Register ("android/content/pm/PackageManager$NameNotFoundException", DoNotGenerateAcw = true)]
		public partial class NameNotFoundException : Android.Util.AndroidException
		{
			public NameNotFoundException () { }
			public NameNotFoundException (string name) : base (name) { }
		}
	}

	[Register ("android/content/pm/PackageInfo", DoNotGenerateAcw = true)]
	public partial class PackageInfo : Java.Lang.Object
	{
		public PackageInfo () { }
		public string PackageName { get; set; }
		public string VersionName { get; set; }
		public int VersionCode { get; set; }
		public long LongVersionCode { get; set; }
		public long FirstInstallTime { get; set; }
		public long LastUpdateTime { get; set; }
	}

	[Register ("android/content/pm/ResolveInfo", DoNotGenerateAcw = true)]
	public partial class ResolveInfo : Java.Lang.Object
	{
		public ResolveInfo () { }
		public ActivityInfo ActivityInfo { get; set; }
		public ServiceInfo ServiceInfo { get; set; }
	}

	[Register ("android/content/pm/ComponentInfo", DoNotGenerateAcw = true)]
	public partial class ComponentInfo : Java.Lang.Object
	{
		public ComponentInfo () { }
		public string Name { get; set; }
		public string PackageName { get; set; }
	}

	[Register ("android/content/pm/ActivityInfo", DoNotGenerateAcw = true)]
	public partial class ActivityInfo : ComponentInfo { public ActivityInfo () { } }

	[Register ("android/content/pm/ServiceInfo", DoNotGenerateAcw = true)]
	public partial class ServiceInfo : ComponentInfo { public ServiceInfo () { } }
}
