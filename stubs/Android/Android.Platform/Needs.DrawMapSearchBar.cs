// Stand-in for Mono.Android (Android.Widget): the AutoCompleteTextView drop-down (its suggestions listed in a popup
// window while its adapter has rows) and ArrayAdapter.Context that the route-drawing search box (024 DrawMapSearchBar) calls.
using Android.Content;
using Android.Graphics.Drawables;

namespace Android.Widget
{
	public partial class AutoCompleteTextView
	{
		IListAdapter adapter;
		PopupWindow dropDown;

		/// <summary>The adapter the suggestions come from: when its rows change, the drop-down shows them (the text at least
		/// two characters long, Android's default threshold), or closes when there are none.</summary>
		public virtual IListAdapter Adapter {
			get => adapter;
			set {
				adapter = value;
				adapter?.RegisterDataSetObserver (new DropDownObserver (this));
			}
		}

		/// <summary>The suggestions as a list in a popup window under the field; a tap on a row closes it and raises ItemClick.</summary>
		void ShowDropDown ()
		{
			if (dropDown == null) {
				var list = new ListView (Context) { Adapter = adapter };
				list.ItemClick += (sender, e) => { DismissDropDown (); RaiseItemClick (e); };
				dropDown = new PopupWindow (list, 0, DropDownHeight);
			}
			dropDown.ShowAsDropDown (this);
		}

		void DismissDropDown () => dropDown?.Dismiss ();

		/// <summary>The field leaves the screen (its activity is destroyed): its drop-down closes with it.</summary>
		protected override void OnDetachedFromWindow ()
		{
			DismissDropDown ();
			base.OnDetachedFromWindow ();
		}
		public virtual int DropDownHorizontalOffset { get; set; }
		public virtual int DropDownHeight { get; set; }
		public virtual Drawable DropDownBackground { get; private set; }
		public virtual void SetDropDownBackgroundDrawable (Drawable d) => DropDownBackground = d;

		sealed class DropDownObserver : Android.Database.DataSetObserver
		{
			readonly AutoCompleteTextView view;
			public DropDownObserver (AutoCompleteTextView view) { this.view = view; }
			public override void OnChanged ()
			{
				if (view.adapter?.Count > 0 && (view.Text?.Length ?? 0) >= 2)
					view.ShowDropDown ();
				else
					view.DismissDropDown ();
			}
			public override void OnInvalidated () => view.DismissDropDown ();
		}
	}

	public partial class ArrayAdapter
	{
		/// <summary>The context the adapter was made with.</summary>
		public Context Context => context;
	}
}
