// Stand-in for the Android platform types the bindings name (Mono.Android): Android.Content, Android.App.
// No Android here: these are plain peers (handle zero); nothing is started, shown or sent.
using System;
using Android.Runtime;

namespace Android.Content
{
	[Register ("android/content/Context", DoNotGenerateAcw = true)]
	public abstract partial class Context : Java.Lang.Object
	{
		public const string ConnectivityService = "connectivity";
		public const string UsbService = "usb";

		protected Context () { }
		protected Context (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public abstract Context ApplicationContext { get; }
	}

	[Register ("android/content/ContextWrapper", DoNotGenerateAcw = true)]
	public partial class ContextWrapper : Context
	{
		readonly Context baseContext;

		public ContextWrapper (Context baseContext)
		{
			this.baseContext = baseContext;
		}

		protected ContextWrapper (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual Context BaseContext => baseContext;

		public override Context ApplicationContext => baseContext?.ApplicationContext;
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

	[Register ("android/app/PendingIntent", DoNotGenerateAcw = true)]
	public sealed partial class PendingIntent : Java.Lang.Object
	{
		internal PendingIntent (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
