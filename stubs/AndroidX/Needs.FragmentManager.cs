// Stand-in for the AndroidX members that 024 (Wolf.Android) calls and the rest of stubs/AndroidX does not hold yet.
// What the rest of stubs/AndroidX comes to hold leaves this file.
namespace AndroidX.Fragment.App
{
	public partial class FragmentTransaction
	{
		/// <summary>This transaction goes on no back stack (it was never added to one).</summary>
		public virtual FragmentTransaction DisallowAddToBackStack () => this;
	}

	public partial class FragmentManager
	{
		/// <summary>True once the activity that hosts the fragments is destroyed.</summary>
		public bool IsDestroyed => Host?.IsDestroyed ?? false;
	}
}
