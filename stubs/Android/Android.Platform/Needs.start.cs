// Stand-in for Mono.Android (Android.Widget): the AutoCompleteTextView drop-down members and
// ArrayAdapter.Context that the route-drawing search box (024 DrawMapSearchBar) calls.
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Widget
{
	public partial class AutoCompleteTextView
	{
		/// <summary>The adapter the suggestions come from.</summary>
		public virtual IListAdapter Adapter { get; set; }
		public virtual int DropDownHorizontalOffset { get; set; }
		public virtual int DropDownHeight { get; set; }
		public virtual Drawable DropDownBackground { get; private set; }
		public virtual void SetDropDownBackgroundDrawable (Drawable d) => DropDownBackground = d;
	}

	public partial class ArrayAdapter
	{
		/// <summary>The context the adapter was made with.</summary>
		public Context Context => context;
	}
}
