// Stand-in for the other Java libraries the bindings name (their Xamarin bindings): Kotlin coroutines,
// org.json, OkHttp. Plain peers (handle zero).
using System;
using Android.Runtime;

namespace Kotlin.Coroutines
{
	[Register ("kotlin/coroutines/Continuation", "", "Kotlin.Coroutines.IContinuationInvoker")]
	public partial interface IContinuation : IJavaObject
	{
	}
}

namespace Org.Json
{
	[Register ("org/json/JSONArray", DoNotGenerateAcw = true)]
	public partial class JSONArray : Java.Lang.Object
	{
		/// <summary>
		/// Only constructors exist here; the real class's get, put and length methods are absent.
		/// </summary>
		public JSONArray () { }
		protected JSONArray (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("org/json/JSONObject", DoNotGenerateAcw = true)]
	public partial class JSONObject : Java.Lang.Object
	{
		public JSONObject () { }
		protected JSONObject (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace Square.OkHttp3
{
	[Register ("okhttp3/OkHttpClient", DoNotGenerateAcw = true)]
	public partial class OkHttpClient : Java.Lang.Object
	{
		public OkHttpClient () { }
		protected OkHttpClient (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
