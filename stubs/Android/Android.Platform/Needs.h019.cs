// Stand-in for the Mono.Android members that 019 (Shire.Android) calls and the rest of stubs/Android does not
// hold yet. What the rest of stubs/Android comes to hold leaves this file.
namespace Android.Views
{
	public partial class View
	{
		/// <summary>Called when a scroll went past the content's edge; no content scrolls here, so nothing calls it.</summary>
		protected virtual void OnOverScrolled (int scrollX, int scrollY, bool clampedX, bool clampedY) { }

		public virtual bool VerticalScrollBarEnabled { get; set; } = true;
		public virtual bool HorizontalScrollBarEnabled { get; set; } = true;
	}
}

namespace Android.OS
{
	/// <summary>A bundle kept across reboots; nothing is kept here.</summary>
	[Android.Runtime.Register ("android/os/PersistableBundle", DoNotGenerateAcw = true)]
	public sealed partial class PersistableBundle : Java.Lang.Object
	{
	}
}

namespace Android.App
{
	public partial class Activity
	{
		/// <summary>With a persistent bundle (never given here): the plain restore.</summary>
		public virtual void OnRestoreInstanceState (Android.OS.Bundle savedInstanceState, Android.OS.PersistableBundle persistentState) => OnRestoreInstanceState (savedInstanceState);
	}
}

namespace Android
{
	public sealed partial class Resource
	{
		/// <summary>The framework's animations (android.R.anim).</summary>
		public sealed partial class Animation
		{
			public const int FadeIn = 17432576;
			public const int FadeOut = 17432577;
		}
	}
}

namespace Android.Widget
{
	/// <summary>The adapter a list view with headers or footers wraps around its own; the list views here never wrap one.</summary>
	[Android.Runtime.Register ("android/widget/HeaderViewListAdapter", DoNotGenerateAcw = true)]
	public partial class HeaderViewListAdapter : Java.Lang.Object
	{
		public HeaderViewListAdapter (IListAdapter adapter) { WrappedAdapter = adapter; }

		public virtual IListAdapter WrappedAdapter { get; }
	}
}
