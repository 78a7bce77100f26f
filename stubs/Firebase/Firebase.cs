// Stand-in for Firebase (Xamarin.Firebase.Common, .Analytics, .DynamicLinks): FirebaseApp, FirebaseAnalytics,
// FirebaseDynamicLinks. No Firebase service here: analytics go nowhere, and no link is a Firebase dynamic link.
using System;
using Android.Content;
using Android.Runtime;

namespace Firebase
{
	[Register ("com/google/firebase/FirebaseApp", DoNotGenerateAcw = true)]
	public partial class FirebaseApp : Java.Lang.Object
	{
		internal FirebaseApp () { }
	}
}
