// Stand-in for the AndroidX members that 024 (Wolf.Android) calls and the rest of stubs/AndroidX does not hold yet.
// What the rest of stubs/AndroidX comes to hold leaves this file.
namespace AndroidX.Fragment.App
{
	public partial class Fragment
	{
		/// <summary>The resources of the activity the fragment is attached to (the app's when it is not attached).</summary>
		public Android.Content.Res.Resources Resources => Context?.Resources ?? Android.App.Application.Context?.Resources;
	}
}
