// Stand-in for Firebase (Xamarin.Firebase.Common, .Analytics, .DynamicLinks): FirebaseApp, FirebaseAnalytics,
// FirebaseDynamicLinks. No Firebase service here: the app is set up from no options file (so none is made),
// each analytics event logged while collection is on is printed ("firebase: event NAME" and its parameters' names), as the
// service's debug view shows it, and no link is a Firebase dynamic link (the lookup succeeds with no link data).
using System;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Firebase
{
	[Register ("com/google/firebase/FirebaseOptions", DoNotGenerateAcw = true)]
	public sealed partial class FirebaseOptions : Java.Lang.Object
	{
		internal FirebaseOptions () { }

		public string ApplicationId { get; }
	}

	[Register ("com/google/firebase/FirebaseApp", DoNotGenerateAcw = true)]
	public partial class FirebaseApp : Java.Lang.Object
	{
		internal FirebaseApp () { }

		public string Name { get; }
		public FirebaseOptions Options { get; }

		/// <summary>Sets up the default app from the packaged google-services values; none are packaged here,
		/// so, as on a device without them, no app is made (null).</summary>
		public static FirebaseApp InitializeApp (Context context) => null;
	}
}

namespace Firebase.Analytics
{
	[Register ("com/google/firebase/analytics/FirebaseAnalytics", DoNotGenerateAcw = true)]
	public sealed partial class FirebaseAnalytics : Java.Lang.Object
	{
		static FirebaseAnalytics instance;

		FirebaseAnalytics () { }

		public static FirebaseAnalytics GetInstance (Context context) => instance ??= new FirebaseAnalytics ();

		// collection is on until the app turns it off, as Firebase's default is
		bool enabled = true;

		public void SetAnalyticsCollectionEnabled (bool enabled) => this.enabled = enabled;
		public void SetUserId (string id) { }
		public void SetUserProperty (string name, string value) { }

		public void LogEvent (string name, Bundle parameters)
		{
			if (enabled)
				Console.WriteLine ($"firebase: event {name}{string.Concat ((parameters?.KeySet () ?? new string [0]).Select (key => " " + key))}");
		}
	}
}

namespace Firebase.DynamicLinks
{
	[Register ("com/google/firebase/dynamiclinks/PendingDynamicLinkData", DoNotGenerateAcw = true)]
	public partial class PendingDynamicLinkData : Java.Lang.Object
	{
		internal PendingDynamicLinkData () { }

		public Android.Net.Uri Link { get; }
	}

	[Register ("com/google/firebase/dynamiclinks/FirebaseDynamicLinks", DoNotGenerateAcw = true)]
	public abstract partial class FirebaseDynamicLinks : Java.Lang.Object
	{
		protected FirebaseDynamicLinks () { }

		public static FirebaseDynamicLinks Instance { get; } = new NoDynamicLinks ();

		public abstract Android.Gms.Tasks.Task GetDynamicLink (Intent intent);
		public abstract Android.Gms.Tasks.Task GetDynamicLink (Android.Net.Uri dynamicLinkUri);

		// no link is a Firebase link: the lookup succeeds with no link data
		sealed class NoDynamicLinks : FirebaseDynamicLinks
		{
			public override Android.Gms.Tasks.Task GetDynamicLink (Intent intent) => new Android.Gms.Tasks.Task (null, null);
			public override Android.Gms.Tasks.Task GetDynamicLink (Android.Net.Uri dynamicLinkUri) => new Android.Gms.Tasks.Task (null, null);
		}
	}
}
