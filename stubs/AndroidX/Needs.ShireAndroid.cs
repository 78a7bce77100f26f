// Stand-in for the AndroidX members that 019 (Shire.Android) calls and the rest of stubs/AndroidX does not hold yet.
// What the rest of stubs/AndroidX comes to hold leaves this file.
namespace AndroidX.Fragment.App
{
	public partial class Fragment
	{
		/// <summary>Starts the activity for a result through the fragment's activity, as StartActivity does.</summary>
		public void StartActivityForResult (Android.Content.Intent intent, int requestCode) => Activity.StartActivityForResult (intent, requestCode);
	}
}
