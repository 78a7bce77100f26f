// Stand-in for the parts of Android's own runtime that a host program plays (no Android here): where the
// app's data lives, what happens when the app starts an activity or service, the main loop and the
// lifecycle calls Android makes on activities. A host (stubs/AndroidHost) sets these and drives them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Runtime
{
	public static partial class HostEnvironment
	{
		static string dataFolder;

		/// <summary>The app's data folder (files, cache, external storage, shared preferences live under it).</summary>
		public static string DataFolder {
			get => dataFolder ?? (dataFolder = Path.Combine (Path.GetTempPath (), "android-app-data"));
			set => dataFolder = value;
		}

		/// <summary>The app's package name.</summary>
		public static string PackageName { get; set; } = "app";

		/// <summary>The app's version (its package's versionName and versionCode).</summary>
		public static string VersionName { get; set; } = "1.0";
		public static int VersionCode { get; set; } = 1;

		/// <summary>Called when the app starts an activity: (caller, intent, request code or -1).</summary>
		public static Action<Context, Intent, int> StartActivityHandler { get; set; }

		/// <summary>Called when the app starts a service; no handler, no service runs.</summary>
		public static Action<Context, Intent> StartServiceHandler { get; set; }

		/// <summary>Called when the app stops a service.</summary>
		public static Action<Context, Intent> StopServiceHandler { get; set; }

		/// <summary>Binds the app to another app's service (caller, intent, connection): true when bound; none, nothing is.</summary>
		public static Func<Context, Intent, IServiceConnection, bool> BindServiceHandler { get; set; }

		/// <summary>The services of other apps that take an intent (the device's installed apps); none, no service.</summary>
		public static Func<Intent, IList<Android.Content.PM.ResolveInfo>> QueryServicesHandler { get; set; }

		/// <summary>Called when an activity calls Finish.</summary>
		public static Action<Activity> FinishHandler { get; set; }

		/// <summary>Called with the text of each toast shown.</summary>
		public static Action<string> ToastHandler { get; set; }

		/// <summary>Called with the text of each clip put on the clipboard.</summary>
		public static Action<string> ClipboardHandler { get; set; }

		/// <summary>Where Android.Util.Log writes (null: nowhere, as logcat is not shown).</summary>
		public static TextWriter LogWriter { get; set; }

		/// <summary>The dialogs shown now, oldest first.</summary>
		public static IReadOnlyList<Dialog> ShownDialogs {
			get { lock (shownDialogs) return shownDialogs.ToList (); }
		}

		internal static readonly List<Dialog> shownDialogs = new List<Dialog> ();

		/// <summary>The content of the popup windows shown now (a search field's drop-down ...), oldest first.</summary>
		public static IReadOnlyList<Android.Views.View> ShownPopups {
			get { lock (shownPopups) return shownPopups.ToList (); }
		}

		internal static readonly List<Android.Views.View> shownPopups = new List<Android.Views.View> ();

		internal static string Folder (params string [] parts)
		{
			var path = Path.Combine (new [] { DataFolder }.Concat (parts).ToArray ());
			Directory.CreateDirectory (path);
			return path;
		}

		// ---- activities ----

		/// <summary>The class an intent names (set by Intent(Context, Type), SetClass or SetClassName), or null.</summary>
		public static Type GetComponentType (Intent intent)
		{
			if (intent?.ComponentType != null)
				return intent.ComponentType;
			var name = intent?.Component?.ClassName;
			return name == null ? null : FindType (name);
		}

		/// <summary>Makes an activity of that type for the intent (its window and context set), not yet created.</summary>
		public static Activity CreateActivity (Type activityType, Intent intent)
		{
			var activity = (Activity) Activator.CreateInstance (activityType);
			activity.Intent = intent ?? new Intent ();
			return activity;
		}

		public static void Create (Activity activity, Bundle savedInstanceState = null) => activity.PerformCreate (savedInstanceState);
		public static void Start (Activity activity) => activity.PerformStart ();
		public static void Restart (Activity activity) => activity.PerformRestart ();
		public static void Resume (Activity activity) => activity.PerformResume ();
		public static void Pause (Activity activity) => activity.PerformPause ();
		public static void Stop (Activity activity) => activity.PerformStop ();
		public static void Destroy (Activity activity) => activity.PerformDestroy ();
		public static void NewIntent (Activity activity, Intent intent) => activity.PerformNewIntent (intent);
		public static void SaveInstanceState (Activity activity, Bundle outState) => activity.PerformSaveInstanceState (outState);
		public static void BackPressed (Activity activity) => activity.PerformBackPressed ();

		/// <summary>Delivers a result to the activity that started another for it.</summary>
		public static void ActivityResult (Activity activity, int requestCode, Result resultCode, Intent data) => activity.PerformActivityResult (requestCode, resultCode, data);

		/// <summary>The result an activity set before finishing (SetResult).</summary>
		public static Result GetResultCode (Activity activity) => activity.ResultCode;
		public static Intent GetResultData (Activity activity) => activity.ResultData;

		/// <summary>Makes the application object and calls its OnCreate; Application.Context is set to it.</summary>
		public static Application CreateApplication (Type applicationType)
		{
			var app = (Application) Activator.CreateInstance (applicationType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
			Application.Context = app;
			app.OnCreate ();
			return app;
		}

		// ---- main loop ----

		/// <summary>Makes the calling thread the main (UI) thread: Looper.MainLooper's posts run where it pumps.</summary>
		public static void PrepareMainLooper () => Looper.PrepareMainLooper ();

		/// <summary>Runs the main loop's messages that are due now; returns how many ran.</summary>
		public static int PumpMainLoop () => Looper.MainLooper.Queue.RunDue (TimeSpan.Zero);

		/// <summary>Runs the main loop for that long: each message when it is due.</summary>
		public static int RunMainLoop (TimeSpan duration) => Looper.MainLooper.Queue.RunDue (duration);

		// ---- types ----

		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type> (StringComparer.Ordinal);
		static int assemblyCount;

		/// <summary>A loaded type by its .NET full name, its Java name ([Register], dots or slashes), or, ignoring case, its full name.</summary>
		public static Type FindType (string name)
		{
			lock (typesByName) {
				var assemblies = AppDomain.CurrentDomain.GetAssemblies ();
				if (assemblies.Length != assemblyCount) {
					assemblyCount = assemblies.Length;
					typesByName.Clear ();
					foreach (var assembly in assemblies) {
						Type [] types;
						try { types = assembly.GetTypes (); } catch (ReflectionTypeLoadException e) { types = e.Types.Where (t => t != null).ToArray (); }
						foreach (var type in types) {
							var full = type.FullName?.Replace ('+', '.');
							if (full == null)
								continue;
							typesByName [full] = type;
							var lower = full.ToLowerInvariant ();
							if (!typesByName.ContainsKey (lower))
								typesByName [lower] = type;
							var register = type.GetCustomAttribute<RegisterAttribute> (false);
							if (register != null && register.Name.Contains ('/') && !typesByName.ContainsKey (register.Name.Replace ('/', '.').Replace ('$', '.')))
								typesByName [register.Name.Replace ('/', '.').Replace ('$', '.')] = type;
						}
					}
				}
				var key = name.Replace ('/', '.').Replace ('$', '.');
				if (typesByName.TryGetValue (key, out var found) || typesByName.TryGetValue (key.ToLowerInvariant (), out found))
					return found;
				return null;
			}
		}
	}
}
