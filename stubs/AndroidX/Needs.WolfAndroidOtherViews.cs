// Stand-in for the AndroidX members that 024's other views (BLE scanning, sign-in) call and the rest of
// stubs/AndroidX does not hold yet.
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace AndroidX.Fragment.App
{
	public partial class Fragment
	{
		/// <summary>
		/// The permissions are asked of the user; none is refused here (as the activity's own request), and
		/// the answer comes back to this fragment on the main loop.
		/// </summary>
		public virtual void RequestPermissions (string [] permissions, int requestCode)
			=> new Handler (Looper.MainLooper).Post (() => OnRequestPermissionsResult (requestCode, permissions, permissions.Select (p => Permission.Granted).ToArray ()));

		public virtual void OnRequestPermissionsResult (int requestCode, string [] permissions, Permission [] grantResults) { }

		public virtual void OnActivityResult (int requestCode, int resultCode, Intent data) { }
	}
}
