// Stand-in for the Mono.Android and AndroidX members that MvvmCross's Android half (stubs/MvvmCross.Droid) calls
// and that the Android stand-in does not have yet: adapters and the adapter views (list, grid, spinner: one child
// per adapter item, remade when the adapter's data change). Plain and small; the fuller Android stand-in takes
// their place.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Widget
{
	public partial interface IAdapter : IJavaObject
	{
		int Count { get; }

		Java.Lang.Object GetItem (int position);

		long GetItemId (int position);

		View GetView (int position, View convertView, ViewGroup parent);
	}

	public partial interface IListAdapter : IAdapter
	{
	}

	public partial interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView (int position, View convertView, ViewGroup parent);
	}

	public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		protected BaseAdapter () { }
		protected BaseAdapter (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public abstract int Count { get; }

		public abstract Java.Lang.Object GetItem (int position);

		public abstract long GetItemId (int position);

		public abstract View GetView (int position, View convertView, ViewGroup parent);

		public virtual View GetDropDownView (int position, View convertView, ViewGroup parent) => GetView (position, convertView, parent);

		/// <summary>Raised when the data changed; the views showing the adapter refresh.</summary>
		public event EventHandler DataSetChanged;

		public virtual void NotifyDataSetChanged () => DataSetChanged?.Invoke (this, EventArgs.Empty);
	}

	public partial class HeaderViewListAdapter : Java.Lang.Object, IListAdapter
	{
		public HeaderViewListAdapter (IListAdapter adapter) { WrappedAdapter = adapter; }

		public IListAdapter WrappedAdapter { get; }

		public int Count => WrappedAdapter?.Count ?? 0;

		public Java.Lang.Object GetItem (int position) => WrappedAdapter?.GetItem (position);

		public long GetItemId (int position) => WrappedAdapter?.GetItemId (position) ?? 0;

		public View GetView (int position, View convertView, ViewGroup parent) => WrappedAdapter?.GetView (position, convertView, parent);
	}

	public abstract partial class AdapterView : ViewGroup
	{
		protected AdapterView (Context context) : base (context) { }
		protected AdapterView (Context context, Android.Util.IAttributeSet attrs) : base (context, attrs) { }
		protected AdapterView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		/// <summary>Told of item taps (as well as the ItemClick event).</summary>
		public IOnItemClickListener OnItemClickListener { get; set; }

		/// <summary>The user's tap on the item at that position.</summary>
		public virtual bool PerformItemClick (View view, int position, long id)
		{
			var handler = ItemClick;
			handler?.Invoke (this, new ItemClickEventArgs (this, view, position, id));
			OnItemClickListener?.OnItemClick (this, view, position, id);
			return handler != null || OnItemClickListener != null;
		}

		public partial interface IOnItemClickListener : IJavaObject
		{
			void OnItemClick (AdapterView parent, View view, int position, long id);
		}

		public virtual bool PerformItemLongClick (View view, int position, long id)
		{
			var handler = ItemLongClick;
			handler?.Invoke (this, new ItemLongClickEventArgs (true, this, view, position, id));
			return handler != null;
		}

		public virtual int SelectedItemPosition { get; private set; } = -1;

		/// <summary>Selects the item at that position (as the user's choice in a spinner does).</summary>
		public virtual void SetSelection (int position)
		{
			SelectedItemPosition = position;
			ItemSelected?.Invoke (this, new ItemSelectedEventArgs (this, null, position, position));
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public class ItemLongClickEventArgs : ItemClickEventArgs
		{
			public ItemLongClickEventArgs (bool handled, AdapterView parent, View view, int position, long id)
				: base (parent, view, position, id)
			{
				Handled = handled;
			}

			public bool Handled { get; set; }
		}

		public class ItemSelectedEventArgs : ItemClickEventArgs
		{
			public ItemSelectedEventArgs (AdapterView parent, View view, int position, long id)
				: base (parent, view, position, id)
			{
			}
		}
	}

	public abstract partial class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		T adapter;

		protected AdapterView (Context context) : base (context) { }
		protected AdapterView (Context context, Android.Util.IAttributeSet attrs) : base (context, attrs) { }
		protected AdapterView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		/// <summary>The adapter whose items the view shows, one child each.</summary>
		public virtual T Adapter {
			get => adapter;
			set {
				if (adapter is BaseAdapter oldAdapter)
					oldAdapter.DataSetChanged -= OnDataSetChanged;
				adapter = value;
				if (adapter is BaseAdapter newAdapter)
					newAdapter.DataSetChanged += OnDataSetChanged;
				ShowItems ();
			}
		}

		void OnDataSetChanged (object sender, EventArgs e) => ShowItems ();

		void ShowItems ()
		{
			RemoveAllViews ();
			var count = adapter?.Count ?? 0;
			for (var position = 0; position < count; position++) {
				var item = adapter.GetView (position, null, this);
				if (item == null)
					continue;
				var itemPosition = position;
				item.Click += (s, e) => PerformItemClick (item, itemPosition, adapter.GetItemId (itemPosition));
				AddView (item);
			}
		}
	}

	public abstract partial class AbsListView : AdapterView<IListAdapter>
	{
		protected AbsListView (Context context) : base (context) { }
		protected AbsListView (Context context, Android.Util.IAttributeSet attrs) : base (context, attrs) { }
		protected AbsListView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		/// <summary>The first item shown; every item is laid out here, so the one scrolled to.</summary>
		public int FirstVisiblePosition { get; private set; }

		public event EventHandler<ScrollEventArgs> Scroll;

		public virtual void SetFriction (float friction) { }

		/// <summary>Scrolls to the item: it becomes the first visible one, and Scroll is raised.</summary>
		public virtual void SmoothScrollToPositionFromTop (int position, int offset)
		{
			FirstVisiblePosition = position;
			Scroll?.Invoke (this, new ScrollEventArgs (this, position, Math.Max (0, ChildCount - position), ChildCount));
		}

		public class ScrollEventArgs : EventArgs
		{
			public ScrollEventArgs (AbsListView view, int firstVisibleItem, int visibleItemCount, int totalItemCount)
			{
				View = view;
				FirstVisibleItem = firstVisibleItem;
				VisibleItemCount = visibleItemCount;
				TotalItemCount = totalItemCount;
			}

			public AbsListView View { get; }
			public int FirstVisibleItem { get; }
			public int VisibleItemCount { get; }
			public int TotalItemCount { get; }
		}
	}

	public partial class ListView : AbsListView
	{
		public ListView (Context context) : base (context) { }
		public ListView (Context context, Android.Util.IAttributeSet attrs) : base (context, attrs) { }
		protected ListView (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public virtual void AddHeaderView (View v) { }

		public virtual int DividerHeight { get; set; }
	}

	public partial class GridView : AbsListView
	{
		public GridView (Context context) : base (context) { }
		public GridView (Context context, Android.Util.IAttributeSet attrs) : base (context, attrs) { }

		public virtual void SetVerticalSpacing (int verticalSpacing) { }
	}

	public abstract partial class AbsSpinner : AdapterView<ISpinnerAdapter>
	{
		protected AbsSpinner (Context context) : base (context) { }
		protected AbsSpinner (Context context, Android.Util.IAttributeSet attrs) : base (context, attrs) { }

	}

	public partial class Spinner : AbsSpinner
	{
		public Spinner (Context context) : base (context) { }
		public Spinner (Context context, Android.Util.IAttributeSet attrs) : base (context, attrs) { }
	}
}
