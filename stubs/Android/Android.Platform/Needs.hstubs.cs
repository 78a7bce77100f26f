// Stand-in for Mono.Android members that the package stand-ins (issue 10) need and stubs/Android did not
// have yet. All stubs/Android classes are partial; these join them.
namespace Android.Content
{
	public abstract partial class Context
	{
		/// <summary>The app's package name: the application context's (the host's application names it).</summary>
		public virtual string PackageName => ApplicationContext != null && ApplicationContext != this ? ApplicationContext.PackageName : null;
	}
}
