// Stand-in for the AndroidX members that 024's in-workout pages override and the rest of stubs/AndroidX
// does not hold yet. What the rest of stubs/AndroidX comes to hold leaves this file.
namespace AndroidX.Fragment.App
{
	public partial class Fragment
	{
		/// <summary>Called when the device configuration changes while the fragment is running (nothing changes it here).</summary>
		public virtual void OnConfigurationChanged (Android.Content.Res.Configuration newConfig) { }
	}
}
