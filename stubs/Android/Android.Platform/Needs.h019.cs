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
