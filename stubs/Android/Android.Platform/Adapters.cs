// Stand-in for Android's adapter views (Mono.Android): AdapterView, ListView, GridView, Spinner and the
// adapters. An adapter view shows one child per adapter item (made by the adapter's GetView) and
// rebuilds them when the adapter says its data changed; PerformItemClick raises ItemClick.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	[Register ("android/widget/Adapter", "", "Android.Widget.IAdapterInvoker")]
	public partial interface IAdapter : IJavaObject
	{
		int Count { get; }
		bool HasStableIds { get; }
		bool IsEmpty { get; }
		int ViewTypeCount { get; }
		Java.Lang.Object GetItem (int position);
		long GetItemId (int position);
		int GetItemViewType (int position);
		View GetView (int position, View convertView, ViewGroup parent);
		void RegisterDataSetObserver (DataSetObserver observer);
		void UnregisterDataSetObserver (DataSetObserver observer);
	}

	[Register ("android/widget/ListAdapter", "", "Android.Widget.IListAdapterInvoker")]
	public partial interface IListAdapter : IAdapter
	{
		bool AreAllItemsEnabled ();
		bool IsEnabled (int position);
	}

	[Register ("android/widget/SpinnerAdapter", "", "Android.Widget.ISpinnerAdapterInvoker")]
	public partial interface ISpinnerAdapter : IAdapter
	{
		View GetDropDownView (int position, View convertView, ViewGroup parent);
	}

	[Register ("android/widget/BaseAdapter", DoNotGenerateAcw = true)]
	public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		readonly List<DataSetObserver> observers = new List<DataSetObserver> ();

		protected BaseAdapter () { }
		protected BaseAdapter (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem (int position);
		public abstract long GetItemId (int position);
		public abstract View GetView (int position, View convertView, ViewGroup parent);
		public virtual bool HasStableIds => false;
		public virtual bool IsEmpty => Count == 0;
		public virtual int ViewTypeCount => 1;
		public virtual int GetItemViewType (int position) => 0;
		public virtual bool AreAllItemsEnabled () => true;
		public virtual bool IsEnabled (int position) => true;
		public virtual View GetDropDownView (int position, View convertView, ViewGroup parent) => GetView (position, convertView, parent);
		public virtual void RegisterDataSetObserver (DataSetObserver observer) => observers.Add (observer);
		public virtual void UnregisterDataSetObserver (DataSetObserver observer) => observers.Remove (observer);

		public virtual void NotifyDataSetChanged ()
		{
			foreach (var observer in observers.ToArray ())
				observer.OnChanged ();
		}

		public virtual void NotifyDataSetInvalidated ()
		{
			foreach (var observer in observers.ToArray ())
				observer.OnInvalidated ();
		}
	}

	public abstract partial class BaseAdapter<T> : BaseAdapter
	{
		protected BaseAdapter () { }
		public abstract T this [int position] { get; }
		public override Java.Lang.Object GetItem (int position) => this [position] as Java.Lang.Object;
	}

	[Register ("android/widget/Filterable", "", "Android.Widget.IFilterableInvoker")]
	public partial interface IFilterable : IJavaObject
	{
		Filter Filter { get; }
	}

	/// <summary>Filters an adapter's items: the work off the main thread, the result published on it.</summary>
	[Register ("android/widget/Filter", DoNotGenerateAcw = true)]
	public abstract partial class Filter : Java.Lang.Object
	{
		protected Filter () { }

		protected abstract FilterResults PerformFiltering (Java.Lang.ICharSequence constraint);
		protected abstract void PublishResults (Java.Lang.ICharSequence constraint, FilterResults results);

		/// <summary>
		/// Each call starts its own task and posts to the main looper, so a later call does not
		/// cancel an earlier one and results may be published out of order; Android runs requests
		/// on one worker thread and drops those still waiting when a new one comes.
		/// </summary>
		public void InvokeFilter (Java.Lang.ICharSequence constraint)
		{
			var handler = new Android.OS.Handler (Android.OS.Looper.MainLooper);
			System.Threading.Tasks.Task.Run (() => {
				var results = PerformFiltering (constraint);
				handler.Post (() => PublishResults (constraint, results));
			});
		}

		public void InvokeFilter (string constraint) => InvokeFilter (constraint == null ? null : new Java.Lang.String (constraint));

		[Register ("android/widget/Filter$FilterResults", DoNotGenerateAcw = true)]
		public partial class FilterResults : Java.Lang.Object
		{
			public FilterResults () { }
			public int Count { get; set; }
			public Java.Lang.Object Values { get; set; }
		}
	}

	[Register ("android/widget/HeaderViewListAdapter", DoNotGenerateAcw = true)]
	public partial class HeaderViewListAdapter : BaseAdapter
	{
		/// <summary>
		/// The header and footer lists are ignored and Count, items and views come from the wrapped
		/// adapter alone, where Android also counts the header and footer views around its items.
		/// </summary>
		public HeaderViewListAdapter (IList<ListView.FixedViewInfo> headerViewInfos, IList<ListView.FixedViewInfo> footerViewInfos, IListAdapter adapter) { WrappedAdapter = adapter; }
		public IListAdapter WrappedAdapter { get; }
		public override int Count => WrappedAdapter?.Count ?? 0;
		public override Java.Lang.Object GetItem (int position) => WrappedAdapter?.GetItem (position);
		public override long GetItemId (int position) => WrappedAdapter?.GetItemId (position) ?? position;
		public override View GetView (int position, View convertView, ViewGroup parent) => WrappedAdapter?.GetView (position, convertView, parent);
	}

	[Register ("android/widget/ArrayAdapter", DoNotGenerateAcw = true)]
	public partial class ArrayAdapter : BaseAdapter, IFilterable
	{
		/// <summary>Filtering keeps every item here (no prefix filter).</summary>
		public virtual Filter Filter => null;

		readonly Context context;
		readonly int resource;
		readonly List<object> items;

		public ArrayAdapter (Context context, int textViewResourceId) : this (context, textViewResourceId, new List<object> ()) { }
		public ArrayAdapter (Context context, int textViewResourceId, System.Collections.IList objects)
		{
			this.context = context;
			resource = textViewResourceId;
			items = new List<object> ();
			foreach (var item in objects)
				items.Add (item);
		}

		public override int Count => items.Count;
		public override Java.Lang.Object GetItem (int position) => items [position] as Java.Lang.Object ?? new Java.Lang.String (items [position]?.ToString ());
		public override long GetItemId (int position) => position;
		/// <summary>
		/// Ignored here: drop-down views are made with GetView's resource through
		/// BaseAdapter.GetDropDownView, where Android uses the resource set here.
		/// </summary>
		public virtual void SetDropDownViewResource (int resource) { }
		public virtual void Add (Java.Lang.Object @object) { items.Add (@object); NotifyDataSetChanged (); }
		public virtual void Clear () { items.Clear (); NotifyDataSetChanged (); }

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			// A resource of 0 gives a plain TextView, and a view that is neither a TextView nor
			// holds Text1 keeps its text unset; Android inflates the resource, which fails for 0,
			// and with no field id requires the view itself to be a TextView.
			var view = convertView ?? (resource == 0 ? new TextView (context) : LayoutInflater.From (context).Inflate (resource, parent, false));
			var text = view as TextView ?? view.FindViewById (Android.Resource.Id.Text1) as TextView;
			if (text != null)
				text.Text = items [position]?.ToString ();
			return view;
		}
	}

	public partial class ArrayAdapter<T> : ArrayAdapter
	{
		public ArrayAdapter (Context context, int textViewResourceId) : base (context, textViewResourceId) { }
		public ArrayAdapter (Context context, int textViewResourceId, IList<T> objects) : base (context, textViewResourceId, (System.Collections.IList) new List<T> (objects)) { }
		public ArrayAdapter (Context context, int textViewResourceId, T [] objects) : base (context, textViewResourceId, objects) { }
	}

	[Register ("android/widget/AdapterView", DoNotGenerateAcw = true)]
	public abstract partial class AdapterView : ViewGroup
	{
		public const int InvalidPosition = -1;
		public const long InvalidRowId = long.MinValue;

		IOnItemClickListener itemClickListener;
		IOnItemSelectedListener itemSelectedListener;
		/// <summary>
		/// Stored only: nothing here calls it, where Android calls it when an item is long-pressed.
		/// </summary>
		IOnItemLongClickListener itemLongClickListener;
		int selected = InvalidPosition;

		protected AdapterView (Context context) : base (context) { }
		protected AdapterView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AdapterView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AdapterView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		internal abstract IAdapter RawAdapter { get; }

		public virtual int Count => RawAdapter?.Count ?? 0;
		/// <summary>
		/// Every item is a child (see RefreshChildren), so all count as visible: with 5 items First
		/// gives 0 and Last gives 4, where Android counts only rows on screen.
		/// </summary>
		public virtual int FirstVisiblePosition => 0;
		public virtual int LastVisiblePosition => Count - 1;
		public virtual View EmptyView { get; set; }
		public virtual int SelectedItemPosition => selected;
		public virtual long SelectedItemId => selected < 0 ? InvalidRowId : RawAdapter.GetItemId (selected);
		public virtual Java.Lang.Object SelectedItem => selected < 0 ? null : RawAdapter.GetItem (selected);
		public virtual View SelectedView => GetChildAt (selected);
		public virtual Java.Lang.Object GetItemAtPosition (int position) => RawAdapter?.GetItem (position);
		public virtual long GetItemIdAtPosition (int position) => RawAdapter?.GetItemId (position) ?? InvalidRowId;
		public virtual int GetPositionForView (View view)
		{
			while (view != null && view.Parent != this)
				view = view.Parent as View;
			return view == null ? InvalidPosition : IndexOfChild (view);
		}

		/// <summary>
		/// The listener is called at once, inside this call, where Android reports a selection
		/// change later, during layout.
		/// </summary>
		public virtual void SetSelection (int position)
		{
			if (selected == position)
				return;
			selected = position;
			if (position >= 0 && position < Count)
				itemSelectedListener?.OnItemSelected (this, GetChildAt (position), position, RawAdapter.GetItemId (position));
			else
				itemSelectedListener?.OnNothingSelected (this);
		}

		/// <summary>A click on an item: calls the item-click listener (ItemClick); true if there was one.</summary>
		public virtual bool PerformItemClick (View view, int position, long id)
		{
			if (itemClickListener == null)
				return false;
			itemClickListener.OnItemClick (this, view, position, id);
			return true;
		}

		/// <summary>Makes one child per adapter item.</summary>
		internal void RefreshChildren ()
		{
			// Every item's view is made afresh with a null convertView each time the data changes;
			// Android makes views only for visible rows and passes recycled ones back in.
			RemoveAllViews ();
			var adapter = RawAdapter;
			for (var i = 0; adapter != null && i < adapter.Count; i++)
				AddView (adapter.GetView (i, null, this));
			if (EmptyView != null)
				EmptyView.Visibility = adapter == null || adapter.IsEmpty ? ViewStates.Visible : ViewStates.Gone;
		}

		internal sealed class Observer : DataSetObserver
		{
			readonly AdapterView view;
			public Observer (AdapterView view) { this.view = view; }
			public override void OnChanged () => view.RefreshChildren ();
			public override void OnInvalidated () => view.RefreshChildren ();
		}

		public virtual void SetOnItemClickListener (IOnItemClickListener listener) => itemClickListener = listener;
		public virtual void SetOnItemSelectedListener (IOnItemSelectedListener listener) => itemSelectedListener = listener;
		public virtual void SetOnItemLongClickListener (IOnItemLongClickListener listener) => itemLongClickListener = listener;
		public IOnItemClickListener OnItemClickListener { get => itemClickListener; set => itemClickListener = value; }
		public IOnItemSelectedListener OnItemSelectedListener { get => itemSelectedListener; set => itemSelectedListener = value; }

		[Register ("android/widget/AdapterView$OnItemClickListener", "", "Android.Widget.AdapterView/IOnItemClickListenerInvoker")]
		public partial interface IOnItemClickListener : IJavaObject
		{
			void OnItemClick (AdapterView parent, View view, int position, long id);
		}

		[Register ("android/widget/AdapterView$OnItemLongClickListener", "", "Android.Widget.AdapterView/IOnItemLongClickListenerInvoker")]
		public partial interface IOnItemLongClickListener : IJavaObject
		{
			bool OnItemLongClick (AdapterView parent, View view, int position, long id);
		}

		[Register ("android/widget/AdapterView$OnItemSelectedListener", "", "Android.Widget.AdapterView/IOnItemSelectedListenerInvoker")]
		public partial interface IOnItemSelectedListener : IJavaObject
		{
			void OnItemSelected (AdapterView parent, View view, int position, long id);
			void OnNothingSelected (AdapterView parent);
		}

		public partial class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public partial class ItemLongClickEventArgs : EventArgs
		{
			public ItemLongClickEventArgs (bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
			public bool Handled { get; set; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public partial class ItemSelectedEventArgs : EventArgs
		{
			public ItemSelectedEventArgs (AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
			public AdapterView Parent { get; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}

		public partial class NothingSelectedEventArgs : EventArgs
		{
			public NothingSelectedEventArgs (AdapterView parent) { Parent = parent; }
			public AdapterView Parent { get; }
		}

		sealed class Events : Java.Lang.Object, IOnItemClickListener, IOnItemSelectedListener, IOnItemLongClickListener
		{
			public EventHandler<ItemClickEventArgs> Click;
			public EventHandler<ItemSelectedEventArgs> Selected;
			public EventHandler<NothingSelectedEventArgs> Nothing;
			public EventHandler<ItemLongClickEventArgs> LongClick;
			public void OnItemClick (AdapterView parent, View view, int position, long id) => Click?.Invoke (parent, new ItemClickEventArgs (parent, view, position, id));
			public void OnItemSelected (AdapterView parent, View view, int position, long id) => Selected?.Invoke (parent, new ItemSelectedEventArgs (parent, view, position, id));
			public void OnNothingSelected (AdapterView parent) => Nothing?.Invoke (parent, new NothingSelectedEventArgs (parent));
			public bool OnItemLongClick (AdapterView parent, View view, int position, long id)
			{
				var args = new ItemLongClickEventArgs (true, parent, view, position, id);
				LongClick?.Invoke (parent, args);
				return args.Handled;
			}
		}

		Events For<T> (ref T slot) where T : class
		{
			if (!(slot is Events events))
				slot = (events = new Events ()) as T;
			return events;
		}

		public event EventHandler<ItemClickEventArgs> ItemClick {
			add => For (ref itemClickListener).Click += value;
			remove { if (itemClickListener is Events e) e.Click -= value; }
		}

		public event EventHandler<ItemLongClickEventArgs> ItemLongClick {
			add => For (ref itemLongClickListener).LongClick += value;
			remove { if (itemLongClickListener is Events e) e.LongClick -= value; }
		}

		public event EventHandler<ItemSelectedEventArgs> ItemSelected {
			add => For (ref itemSelectedListener).Selected += value;
			remove { if (itemSelectedListener is Events e) e.Selected -= value; }
		}

		public event EventHandler<NothingSelectedEventArgs> NothingSelected {
			add => For (ref itemSelectedListener).Nothing += value;
			remove { if (itemSelectedListener is Events e) e.Nothing -= value; }
		}
	}

	[Register ("android/widget/AdapterView", DoNotGenerateAcw = true)]
	public abstract partial class AdapterView<T> : AdapterView where T : class, IAdapter
	{
		T adapter;
		Observer observer;

		protected AdapterView (Context context) : base (context) { }
		protected AdapterView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AdapterView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AdapterView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		internal override IAdapter RawAdapter => adapter;

		/// <summary>The adapter; setting it makes the item views.</summary>
		public virtual T Adapter {
			get => adapter;
			set {
				if (adapter != null && observer != null)
					adapter.UnregisterDataSetObserver (observer);
				adapter = value;
				if (adapter != null)
					adapter.RegisterDataSetObserver (observer ?? (observer = new Observer (this)));
				RefreshChildren ();
			}
		}
	}

	public enum ChoiceMode
	{
		None = 0,
	}

	[Register ("android/widget/AbsListView", DoNotGenerateAcw = true)]
	public abstract partial class AbsListView : AdapterView<IListAdapter>
	{
		protected AbsListView (Context context) : base (context) { }
		protected AbsListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AbsListView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AbsListView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual ChoiceMode ChoiceMode { get; set; }
		public virtual bool FastScrollEnabled { get; set; }
		public virtual bool SmoothScrollbarEnabled { get; set; } = true;
		public virtual Android.Graphics.Drawables.Drawable Selector { get; set; }
		public virtual void SetSelector (int resID) { }
		public virtual void SmoothScrollToPosition (int position) { }
		public virtual void SmoothScrollToPositionFromTop (int position, int offset) { }
		/// <summary>
		/// Check state is not kept: this is ignored and no item reads as checked, where Android
		/// tracks checks in single or multiple choice mode.
		/// </summary>
		public virtual void SetItemChecked (int position, bool value) { }
		public virtual bool IsItemChecked (int position) => false;
		public virtual int CheckedItemPosition => InvalidPosition;
		public virtual void ClearChoices () { }
		public virtual void InvalidateViews () => RefreshChildren ();
	}

	[Register ("android/widget/ListView", DoNotGenerateAcw = true)]
	public partial class ListView : AbsListView
	{
		public ListView (Context context) : base (context) { }
		public ListView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ListView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ListView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual Android.Graphics.Drawables.Drawable Divider { get; set; }
		public virtual int DividerHeight { get; set; }
		public virtual bool ItemsCanFocus { get; set; }
		public virtual int HeaderViewsCount => 0;
		public virtual int FooterViewsCount => 0;
		/// <summary>
		/// Header and footer views are dropped and their counts stay 0, where Android shows them
		/// around the items.
		/// </summary>
		public virtual void AddHeaderView (View v) { }
		public virtual void AddFooterView (View v) { }
		public virtual bool RemoveHeaderView (View v) => false;
		public virtual bool RemoveFooterView (View v) => false;
		public virtual void SetSelectionFromTop (int position, int y) => SetSelection (position);

		[Register ("android/widget/ListView$FixedViewInfo", DoNotGenerateAcw = true)]
		public partial class FixedViewInfo : Java.Lang.Object
		{
			public FixedViewInfo (ListView outerInstance) { }
			public View View { get; set; }
		}
	}

	[Register ("android/widget/GridView", DoNotGenerateAcw = true)]
	public partial class GridView : AbsListView
	{
		public GridView (Context context) : base (context) { }
		public GridView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public GridView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected GridView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual int NumColumns { get; set; } = 1;
		public virtual void SetNumColumns (int numColumns) => NumColumns = numColumns;
		/// <summary>
		/// Column width and spacing are ignored here, where Android uses them to lay out the cells.
		/// </summary>
		public virtual void SetColumnWidth (int columnWidth) { }
		public virtual void SetHorizontalSpacing (int horizontalSpacing) { }
		public virtual void SetVerticalSpacing (int verticalSpacing) { }
		public virtual StretchMode StretchMode { get; set; }
	}

	public enum StretchMode
	{
		NoStretch = 0,
	}

	[Register ("android/widget/AbsSpinner", DoNotGenerateAcw = true)]
	public abstract partial class AbsSpinner : AdapterView<ISpinnerAdapter>
	{
		protected AbsSpinner (Context context) : base (context) { }
		protected AbsSpinner (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected AbsSpinner (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected AbsSpinner (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public override ISpinnerAdapter Adapter {
			get => base.Adapter;
			set {
				base.Adapter = value;
				// Selects item 0 only when nothing is selected, so a position kept from an earlier
				// adapter stays; Android resets the selection to 0, or to none when empty, on each
				// new adapter.
				if (value != null && value.Count > 0 && SelectedItemPosition < 0)
					SetSelection (0);
			}
		}

		public virtual void SetSelection (int position, bool animate) => SetSelection (position);
	}

	[Register ("android/widget/Spinner", DoNotGenerateAcw = true)]
	public partial class Spinner : AbsSpinner
	{
		public Spinner (Context context) : base (context) { }
		public Spinner (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public Spinner (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected Spinner (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual string Prompt { get; set; }
		public virtual int DropDownWidth { get; set; }
		public virtual void SetPopupBackgroundDrawable (Android.Graphics.Drawables.Drawable background) { }
		public virtual void SetPopupBackgroundResource (int resId) { }
	}
}
