// Stand-in for the Google Play services base, sign-in, Plus, location and task libraries (Xamarin.GooglePlayServices
// .Basement/.Base/.Auth/.Plus/.Location/.Tasks: Android.Gms.Common, .Common.Apis, .Auth, .Auth.Api,
// .Auth.Api.SignIn, .Plus, .Location, .Tasks). Play services are not installed here: availability answers
// "service missing", a client's connection fails with that result, sign-in does not succeed, no token is
// issued and the location settings cannot be checked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Gms.Common.Apis;

namespace Android.Gms.Common
{
	[Register ("com/google/android/gms/common/ConnectionResult", DoNotGenerateAcw = true)]
	public sealed partial class ConnectionResult : Java.Lang.Object
	{
		public const int Success = 0;
		public const int ServiceMissing = 1;

		public ConnectionResult (int statusCode)
		{
			ErrorCode = statusCode;
		}

		public int ErrorCode { get; }
		public bool IsSuccess => ErrorCode == Success;
	}

	[Register ("com/google/android/gms/common/GoogleApiAvailability", DoNotGenerateAcw = true)]
	public partial class GoogleApiAvailability : Java.Lang.Object
	{
		GoogleApiAvailability () { }

		public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability ();

		/// <summary>Whether Play services can be used on this device: they are not installed here.</summary>
		public virtual int IsGooglePlayServicesAvailable (Context context) => ConnectionResult.ServiceMissing;
	}
}

namespace Android.Gms.Common.Apis
{
	[Register ("com/google/android/gms/common/api/Api", DoNotGenerateAcw = true)]
	public sealed partial class Api : Java.Lang.Object
	{
		internal Api (string name)
		{
			Name = name;
		}

		public string Name { get; }
	}

	[Register ("com/google/android/gms/common/api/Result", "", "Android.Gms.Common.Apis.IResultInvoker")]
	public partial interface IResult : IJavaObject
	{
		Statuses Status { get; }
	}

	public partial class CommonStatusCodes : Java.Lang.Object
	{
		public const int Success = 0;
		public const int ResolutionRequired = 6;
		public const int ApiNotConnected = 17;

		CommonStatusCodes () { }
	}

	/// <summary>The status of a Play services call (Status in Java).</summary>
	[Register ("com/google/android/gms/common/api/Status", DoNotGenerateAcw = true)]
	public sealed partial class Statuses : Java.Lang.Object, IResult
	{
		public Statuses (int statusCode)
		{
			StatusCode = statusCode;
		}

		public int StatusCode { get; }
		public bool IsSuccess => StatusCode == CommonStatusCodes.Success;
		Statuses IResult.Status => this;

		/// <summary>Starts the activity that resolves the problem; no status here carries one, so nothing starts.</summary>
		public void StartResolutionForResult (Android.App.Activity activity, int requestCode) { }
	}

	/// <summary>A client of Play services APIs; with no Play services its connection fails (service missing).</summary>
	[Register ("com/google/android/gms/common/api/GoogleApiClient", DoNotGenerateAcw = true)]
	public partial class GoogleApiClient : Java.Lang.Object
	{
		readonly List<IOnConnectionFailedListener> failedListeners;

		GoogleApiClient (List<IOnConnectionFailedListener> failedListeners)
		{
			this.failedListeners = failedListeners;
		}

		public bool IsConnected => false;

		/// <summary>
		/// Failure listeners are called here before Connect returns, unlike Play services, which
		/// reports the connection result later on the main thread.
		/// </summary>
		public void Connect ()
		{
			foreach (var listener in failedListeners)
				listener.OnConnectionFailed (new Android.Gms.Common.ConnectionResult (Android.Gms.Common.ConnectionResult.ServiceMissing));
		}

		/// <summary>
		/// The sign-in mode is ignored here, and the connection fails the same way as without one.
		/// </summary>
		public void Connect (int signInMode) => Connect ();

		public void Disconnect () { }

		[Register ("com/google/android/gms/common/api/GoogleApiClient$ConnectionCallbacks", "", "Android.Gms.Common.Apis.GoogleApiClient/IConnectionCallbacksInvoker")]
		public partial interface IConnectionCallbacks : IJavaObject
		{
			void OnConnected (Bundle connectionHint);
			void OnConnectionSuspended (int cause);
		}

		[Register ("com/google/android/gms/common/api/GoogleApiClient$OnConnectionFailedListener", "", "Android.Gms.Common.Apis.GoogleApiClient/IOnConnectionFailedListenerInvoker")]
		public partial interface IOnConnectionFailedListener : IJavaObject
		{
			void OnConnectionFailed (Android.Gms.Common.ConnectionResult result);
		}

		[Register ("com/google/android/gms/common/api/GoogleApiClient$Builder", DoNotGenerateAcw = true)]
		public sealed partial class Builder : Java.Lang.Object
		{
			readonly List<IOnConnectionFailedListener> failedListeners = new List<IOnConnectionFailedListener> ();

			public Builder (Context context) { }

			public Builder AddApi (Api api) => this;
			public Builder AddApi (Api api, Java.Lang.Object options) => this;
			/// <summary>
			/// The callbacks are dropped here, so OnConnected and OnConnectionSuspended are never
			/// called. Play services keeps them and calls OnConnected once the client connects.
			/// </summary>
			public Builder AddConnectionCallbacks (IConnectionCallbacks listener) => this;

			public Builder AddOnConnectionFailedListener (IOnConnectionFailedListener listener)
			{
				failedListeners.Add (listener);
				return this;
			}

			/// <summary>
			/// The client is built here even if no API was added, unlike Play services, whose
			/// builder throws IllegalArgumentException in that case.
			/// </summary>
			public GoogleApiClient Build () => new GoogleApiClient (failedListeners);
		}
	}
}

namespace Android.Gms.Auth
{
	[Register ("com/google/android/gms/auth/GoogleAuthException", DoNotGenerateAcw = true)]
	public partial class GoogleAuthException : Java.Lang.Exception
	{
		public GoogleAuthException (string message) : base (message) { }
	}

	[Register ("com/google/android/gms/auth/UserRecoverableAuthException", DoNotGenerateAcw = true)]
	public partial class UserRecoverableAuthException : GoogleAuthException
	{
		public UserRecoverableAuthException (string message, Intent intent) : base (message)
		{
			Intent = intent;
		}

		public Intent Intent { get; }
	}

	[Register ("com/google/android/gms/auth/GoogleAuthUtil", DoNotGenerateAcw = true)]
	public sealed partial class GoogleAuthUtil : Java.Lang.Object
	{
		GoogleAuthUtil () { }

		/// <summary>An OAuth token for the account; with no Play services none is issued.</summary>
		public static string GetToken (Context context, Android.Accounts.Account account, string scope, Bundle extras) =>
			throw new GoogleAuthException ("ServiceMissing");
	}
}

namespace Android.Gms.Auth.Api.SignIn
{
	[Register ("com/google/android/gms/auth/api/signin/GoogleSignInOptions", DoNotGenerateAcw = true)]
	public sealed partial class GoogleSignInOptions : Java.Lang.Object
	{
		public static GoogleSignInOptions DefaultSignIn { get; } = new GoogleSignInOptions ();

		GoogleSignInOptions () { }

		[Register ("com/google/android/gms/auth/api/signin/GoogleSignInOptions$Builder", DoNotGenerateAcw = true)]
		public sealed partial class Builder : Java.Lang.Object
		{
			public Builder (GoogleSignInOptions options) { }

			public Builder RequestEmail () => this;
			public Builder RequestProfile () => this;
			public GoogleSignInOptions Build () => new GoogleSignInOptions ();
		}
	}

	[Register ("com/google/android/gms/auth/api/signin/GoogleSignInAccount", DoNotGenerateAcw = true)]
	public partial class GoogleSignInAccount : Java.Lang.Object
	{
		internal GoogleSignInAccount () { }

		public string Id { get; }
		public string Email { get; }
	}

	[Register ("com/google/android/gms/auth/api/signin/GoogleSignInResult", DoNotGenerateAcw = true)]
	public partial class GoogleSignInResult : Java.Lang.Object, IResult
	{
		public GoogleSignInResult (GoogleSignInAccount signInAccount, Statuses status)
		{
			SignInAccount = signInAccount;
			Status = status;
		}

		public GoogleSignInAccount SignInAccount { get; }
		public Statuses Status { get; }
		public bool IsSuccess => Status.IsSuccess;
	}

	[Register ("com/google/android/gms/auth/api/signin/GoogleSignInApi", "", "Android.Gms.Auth.Api.SignIn.IGoogleSignInApiInvoker")]
	public partial interface IGoogleSignInApi : IJavaObject
	{
		Intent GetSignInIntent (GoogleApiClient client);
		GoogleSignInResult GetSignInResultFromIntent (Intent data);
	}
}

namespace Android.Gms.Auth.Api
{
	using Android.Gms.Auth.Api.SignIn;

	[Register ("com/google/android/gms/auth/api/Auth", DoNotGenerateAcw = true)]
	public sealed partial class Auth : Java.Lang.Object
	{
		Auth () { }

		public static Android.Gms.Common.Apis.Api GOOGLE_SIGN_IN_API { get; } = new Android.Gms.Common.Apis.Api ("Auth.GOOGLE_SIGN_IN_API");

		public static IGoogleSignInApi GoogleSignInApi { get; } = new SignInApi ();

		// the sign-in screen is Play services' own activity, which is not installed: its result is a failure
		sealed class SignInApi : Java.Lang.Object, IGoogleSignInApi
		{
			const string SignInAction = "com.google.android.gms.auth.GOOGLE_SIGN_IN";

			public Intent GetSignInIntent (GoogleApiClient client) => new Intent (SignInAction);

			/// <summary>
			/// The intent is ignored here, and the result is always a failure with no account. Play
			/// services reads the account and status that its sign-in activity put into the intent.
			/// </summary>
			public GoogleSignInResult GetSignInResultFromIntent (Intent data) =>
				new GoogleSignInResult (null, new Statuses (CommonStatusCodes.ApiNotConnected));
		}
	}
}

namespace Android.Gms.Plus
{
	using Android.Gms.Plus.Model.People;

	[Register ("com/google/android/gms/plus/Plus", DoNotGenerateAcw = true)]
	public sealed partial class PlusClass : Java.Lang.Object
	{
		PlusClass () { }

		public static Api API { get; } = new Api ("Plus.API");
		public static IPeople PeopleApi { get; } = new NoPeople ();
		public static IAccount AccountApi { get; } = new NoAccount ();

		sealed class NoPeople : Java.Lang.Object, IPeople
		{
			public Task<IPeopleLoadPeopleResult> LoadAsync (GoogleApiClient client, string [] personIds) =>
				Task.FromException<IPeopleLoadPeopleResult> (new Java.Lang.IllegalStateException ("GoogleApiClient is not connected yet."));
		}

		sealed class NoAccount : Java.Lang.Object, IAccount
		{
			public string GetAccountName (GoogleApiClient client) =>
				throw new Java.Lang.IllegalStateException ("GoogleApiClient must be connected.");
		}
	}

	[Register ("com/google/android/gms/plus/People", "", "Android.Gms.Plus.IPeopleInvoker")]
	public partial interface IPeople : IJavaObject
	{
		Task<IPeopleLoadPeopleResult> LoadAsync (GoogleApiClient client, string [] personIds);
	}

	[Register ("com/google/android/gms/plus/Account", "", "Android.Gms.Plus.IAccountInvoker")]
	public partial interface IAccount : IJavaObject
	{
		string GetAccountName (GoogleApiClient client);
	}

	[Register ("com/google/android/gms/plus/People$LoadPeopleResult", "", "Android.Gms.Plus.IPeopleLoadPeopleResultInvoker")]
	public partial interface IPeopleLoadPeopleResult : IResult
	{
		PersonBuffer PersonBuffer { get; }
	}
}

namespace Android.Gms.Plus.Model.People
{
	[Register ("com/google/android/gms/plus/model/people/PersonBuffer", DoNotGenerateAcw = true)]
	public sealed partial class PersonBuffer : Java.Lang.Object, IEnumerable<IPerson>
	{
		readonly List<IPerson> people = new List<IPerson> ();

		public IEnumerator<IPerson> GetEnumerator () => people.GetEnumerator ();
		IEnumerator IEnumerable.GetEnumerator () => GetEnumerator ();
	}

	[Register ("com/google/android/gms/plus/model/people/Person", "", "Android.Gms.Plus.Model.People.IPersonInvoker")]
	public partial interface IPerson : IJavaObject
	{
		bool HasBirthday { get; }
		string Birthday { get; }
		bool HasName { get; }
		IPersonName Name { get; }
		bool HasGender { get; }
		int Gender { get; }
	}

	[Register ("com/google/android/gms/plus/model/people/Person$Name", "", "Android.Gms.Plus.Model.People.IPersonNameInvoker")]
	public partial interface IPersonName : IJavaObject
	{
		bool HasGivenName { get; }
		string GivenName { get; }
		bool HasFamilyName { get; }
		string FamilyName { get; }
	}
}

namespace Android.Gms.Location
{
	[Register ("com/google/android/gms/location/LocationRequest", DoNotGenerateAcw = true)]
	public sealed partial class LocationRequest : Java.Lang.Object
	{
		public const int PriorityHighAccuracy = 100;

		LocationRequest () { }

		public static LocationRequest Create () => new LocationRequest ();

		public int Priority { get; private set; } = 102;
		public long Interval { get; private set; } = 3600000;
		public long FastestInterval { get; private set; } = 600000;

		public LocationRequest SetPriority (int priority) { Priority = priority; return this; }
		public LocationRequest SetInterval (long millis) { Interval = millis; return this; }
		public LocationRequest SetFastestInterval (long millis) { FastestInterval = millis; return this; }
	}

	[Register ("com/google/android/gms/location/LocationSettingsRequest", DoNotGenerateAcw = true)]
	public sealed partial class LocationSettingsRequest : Java.Lang.Object
	{
		LocationSettingsRequest (IList<LocationRequest> requests, bool alwaysShow)
		{
			Requests = requests;
			AlwaysShow = alwaysShow;
		}

		public IList<LocationRequest> Requests { get; }
		public bool AlwaysShow { get; }

		[Register ("com/google/android/gms/location/LocationSettingsRequest$Builder", DoNotGenerateAcw = true)]
		public sealed partial class Builder : Java.Lang.Object
		{
			readonly List<LocationRequest> requests = new List<LocationRequest> ();
			bool alwaysShow;

			public Builder () { }

			public Builder AddLocationRequest (LocationRequest request) { requests.Add (request); return this; }
			public Builder SetAlwaysShow (bool show) { alwaysShow = show; return this; }
			public LocationSettingsRequest Build () => new LocationSettingsRequest (requests, alwaysShow);
		}
	}

	[Register ("com/google/android/gms/location/LocationSettingsResult", DoNotGenerateAcw = true)]
	public sealed partial class LocationSettingsResult : Java.Lang.Object, IResult
	{
		internal LocationSettingsResult (Statuses status)
		{
			Status = status;
		}

		public Statuses Status { get; }
	}

	[Register ("com/google/android/gms/location/SettingsApi", "", "Android.Gms.Location.ISettingsApiInvoker")]
	public partial interface ISettingsApi : IJavaObject
	{
		Task<LocationSettingsResult> CheckLocationSettingsAsync (GoogleApiClient client, LocationSettingsRequest request);
	}

	[Register ("com/google/android/gms/location/LocationServices", DoNotGenerateAcw = true)]
	public sealed partial class LocationServices : Java.Lang.Object
	{
		LocationServices () { }

		public static Api API { get; } = new Api ("LocationServices.API");
		public static ISettingsApi SettingsApi { get; } = new Settings ();

		// the client never connects, so the check answers "API not connected"
		sealed class Settings : Java.Lang.Object, ISettingsApi
		{
			public Task<LocationSettingsResult> CheckLocationSettingsAsync (GoogleApiClient client, LocationSettingsRequest request) =>
				Task.FromResult (new LocationSettingsResult (new Statuses (CommonStatusCodes.ApiNotConnected)));
		}
	}
}

namespace Android.Gms.Tasks
{
	[Register ("com/google/android/gms/tasks/OnSuccessListener", "", "Android.Gms.Tasks.IOnSuccessListenerInvoker")]
	public partial interface IOnSuccessListener : IJavaObject
	{
		void OnSuccess (Java.Lang.Object result);
	}

	[Register ("com/google/android/gms/tasks/OnFailureListener", "", "Android.Gms.Tasks.IOnFailureListenerInvoker")]
	public partial interface IOnFailureListener : IJavaObject
	{
		void OnFailure (Java.Lang.Exception e);
	}

	/// <summary>A finished Play services task: listeners added to it are called at once with its outcome.</summary>
	[Register ("com/google/android/gms/tasks/Task", DoNotGenerateAcw = true)]
	public partial class Task : Java.Lang.Object
	{
		readonly Java.Lang.Object result;
		readonly Java.Lang.Exception exception;

		public Task (Java.Lang.Object result, Java.Lang.Exception exception)
		{
			this.result = result;
			this.exception = exception;
		}

		public bool IsSuccessful => exception == null;
		/// <summary>
		/// The stored result, or null, is returned here even for a failed task. In Play services,
		/// reading the result of a failed task throws a RuntimeExecutionException that holds the
		/// failure.
		/// </summary>
		public Java.Lang.Object Result => result;
		public Java.Lang.Exception Exception => exception;

		public Task AddOnSuccessListener (IOnSuccessListener listener)
		{
			// The listener runs here inside this call, on the calling thread. Play services runs
			// the listeners of a finished task afterwards on the main thread, so there the code
			// after AddOnSuccessListener runs first.
			if (exception == null)
				listener.OnSuccess (result);
			return this;
		}

		public Task AddOnFailureListener (IOnFailureListener listener)
		{
			if (exception != null)
				listener.OnFailure (exception);
			return this;
		}
	}
}
