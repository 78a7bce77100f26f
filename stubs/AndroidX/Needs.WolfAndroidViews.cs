// Stand-in for AndroidX RecyclerView: the members 024's views call that the other files lack.

namespace AndroidX.RecyclerView.Widget
{
	public partial class RecyclerView
	{
		/// <summary>Whether the list's size stays the same as its items change (a layout hint).</summary>
		public virtual bool HasFixedSize { get; set; }

		/// <summary>How far the list has scrolled sideways, and how wide its content is (no layout here: none and its own width).</summary>
		public virtual int ComputeHorizontalScrollOffset () => 0;

		public virtual int ComputeHorizontalScrollRange () => Width;
	}
}

namespace AndroidX.ViewPager.Widget
{
	public abstract partial class PagerAdapter
	{
		/// <summary>The pager's saved state (pages keep none here: nothing is saved, so nothing comes back).</summary>
		public virtual Android.OS.IParcelable SaveState () => null;

		public virtual void RestoreState (Android.OS.IParcelable state, Java.Lang.ClassLoader loader) { }
	}
}

namespace AndroidX.AppCompat.Widget
{
	public partial class SwitchCompat
	{
		/// <summary>The switch's track: its drawable (from a resource) and the tint laid over it.</summary>
		public virtual void SetTrackResource (int resId) => TrackDrawable = resId == 0 ? null : Resources?.GetDrawable (resId);

		public virtual Android.Graphics.Drawables.Drawable TrackDrawable { get; set; }

		public virtual Android.Content.Res.ColorStateList TrackTintList { get; set; }

		public virtual Android.Graphics.PorterDuff.Mode TrackTintMode { get; set; }
	}
}
