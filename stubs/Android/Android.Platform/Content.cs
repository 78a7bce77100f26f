// Stand-in for the Android platform types the bindings name (Mono.Android): Android.Content, Android.App.
// No Android here: these are plain peers (handle zero); nothing is started, shown or sent.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Content
{
	[Register ("android/content/Context", DoNotGenerateAcw = true)]
	public abstract partial class Context : Java.Lang.Object
	{
		public const string ConnectivityService = "connectivity";
		public const string InputMethodService = "input_method";
		public const string UsbService = "usb";

		protected Context () { }
		protected Context (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public abstract Context ApplicationContext { get; }

		public abstract Android.Content.PM.PackageManager PackageManager { get; }

		/// <summary>The system service of that name; none runs here, so null.</summary>
		public abstract Java.Lang.Object GetSystemService (string name);

		public abstract Intent RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter);

		public abstract void UnregisterReceiver (BroadcastReceiver receiver);
	}

	[Register ("android/content/ContextWrapper", DoNotGenerateAcw = true)]
	public partial class ContextWrapper : Context
	{
		static readonly Android.Content.PM.PackageManager packageManager = new Android.Content.PM.PackageManager ();

		readonly Context baseContext;
		readonly HashSet<BroadcastReceiver> registeredReceivers = new HashSet<BroadcastReceiver> ();

		public ContextWrapper (Context baseContext)
		{
			this.baseContext = baseContext;
		}

		protected ContextWrapper (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual Context BaseContext => baseContext;

		public override Context ApplicationContext => baseContext?.ApplicationContext;

		public override Android.Content.PM.PackageManager PackageManager => baseContext?.PackageManager ?? packageManager;

		public override Java.Lang.Object GetSystemService (string name) => baseContext?.GetSystemService (name);

		/// <summary>Registers a receiver for the filter's broadcasts; none is sent here, and no sticky broadcast is returned.</summary>
		public override Intent RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter)
		{
			if (baseContext != null)
				return baseContext.RegisterReceiver (receiver, filter);
			lock (registeredReceivers)
				registeredReceivers.Add (receiver);
			return null;
		}

		/// <summary>Unregisters a receiver; one not registered is an IllegalArgumentException, as on Android.</summary>
		public override void UnregisterReceiver (BroadcastReceiver receiver)
		{
			if (baseContext != null) {
				baseContext.UnregisterReceiver (receiver);
				return;
			}
			lock (registeredReceivers)
				if (!registeredReceivers.Remove (receiver))
					throw new Java.Lang.IllegalArgumentException ("Receiver not registered: " + receiver);
		}
	}

	[Register ("android/content/Intent", DoNotGenerateAcw = true)]
	public partial class Intent : Java.Lang.Object
	{
		public const string ActionView = "android.intent.action.VIEW";
		public const string CategoryDefault = "android.intent.category.DEFAULT";

		public Intent () { }
		public Intent (string action) { Action = action; }
		public Intent (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual string Action { get; set; }
	}

	[Register ("android/content/IntentFilter", DoNotGenerateAcw = true)]
	public partial class IntentFilter : Java.Lang.Object
	{
		readonly List<string> actions = new List<string> ();

		public IntentFilter () { }

		public IntentFilter (string action)
		{
			actions.Add (action);
		}
	}

	[Register ("android/content/BroadcastReceiver", DoNotGenerateAcw = true)]
	public abstract partial class BroadcastReceiver : Java.Lang.Object
	{
		protected BroadcastReceiver () { }
		protected BroadcastReceiver (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public abstract void OnReceive (Context context, Intent intent);
	}
}

namespace Android.App
{
	[Register ("android/app/Application", DoNotGenerateAcw = true)]
	public partial class Application : Android.Content.ContextWrapper
	{
		public Application () : base ((Android.Content.Context) null) { }
		protected Application (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>The running application's context; none is running until the host sets it.</summary>
		public static Android.Content.Context Context { get; set; }

		public override Android.Content.Context ApplicationContext => this;
	}

	[Register ("android/app/Activity", DoNotGenerateAcw = true)]
	public partial class Activity : Android.Views.ContextThemeWrapper
	{
		public Activity () : base (null) { }
		protected Activity (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>The view with focus; no window is shown here, so none.</summary>
		public virtual Android.Views.View CurrentFocus => null;
	}

	[Register ("android/app/PendingIntent", DoNotGenerateAcw = true)]
	public sealed partial class PendingIntent : Java.Lang.Object
	{
		internal PendingIntent (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace Android.Content.PM
{
	[Flags]
	public enum PackageInfoFlags
	{
		MatchDefaultOnly = 65536,
	}

	/// <summary>The installed packages: none are installed here, so no intent resolves to an activity.</summary>
	[Register ("android/content/pm/PackageManager", DoNotGenerateAcw = true)]
	public partial class PackageManager : Java.Lang.Object
	{
		internal PackageManager () { }

		public virtual IList<ResolveInfo> QueryIntentActivities (Intent intent, PackageInfoFlags flags) => new List<ResolveInfo> ();
	}

	[Register ("android/content/pm/ResolveInfo", DoNotGenerateAcw = true)]
	public partial class ResolveInfo : Java.Lang.Object
	{
		public ResolveInfo () { }
	}
}
