// Stand-in for the Google Play services base, sign-in, location and task libraries (Xamarin.GooglePlayServices
// .Basement/.Base/.Auth/.Location/.Tasks: Android.Gms.Common, .Common.Apis, .Auth.Api, .Auth.Api.SignIn, .Plus,
// .Location, .Tasks). Play services are not installed here: availability answers "service missing", and
// nothing connects or signs in.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.Gms.Common
{
	[Register ("com/google/android/gms/common/GoogleApiAvailability", DoNotGenerateAcw = true)]
	public partial class GoogleApiAvailability : Java.Lang.Object
	{
		internal GoogleApiAvailability () { }
	}
}
