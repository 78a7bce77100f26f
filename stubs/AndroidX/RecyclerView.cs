// Stand-in for AndroidX RecyclerView (Xamarin.AndroidX.RecyclerView): RecyclerView, its Adapter, ViewHolder,
// LayoutManager, ItemDecoration and scroll listener, LinearLayoutManager, GridLayoutManager.
// No screen here, so nothing is recycled: the view holds one item view per adapter position, made through the
// adapter (OnCreateViewHolder, OnBindViewHolder) at the layout pass after the adapter is set and after each change it notifies.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
	[Register ("androidx/recyclerview/widget/RecyclerView", DoNotGenerateAcw = true)]
	public partial class RecyclerView : ViewGroup
	{
		Adapter adapter;
		LayoutManager layoutManager;
		readonly List<ViewHolder> holders = new List<ViewHolder> ();

		public RecyclerView (Context context) : base (context) { }
		public RecyclerView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public RecyclerView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected RecyclerView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public virtual Adapter GetAdapter () => adapter;

		public virtual void SetAdapter (Adapter value)
		{
			// Setting the adapter already set does nothing here; the real RecyclerView has no such
			// early return, so it detaches and reattaches the same adapter and rebinds every item.
			if (adapter == value)
				return;
			adapter?.Detach (this);
			adapter = value;
			adapter?.Attach (this);
			RequestPopulate ();
		}

		/// <summary>
		/// The layout manager is only stored and Populate never consults it, so items are made even
		/// with none set, where the real RecyclerView skips layout until one is attached.
		/// </summary>
		public virtual void SetLayoutManager (LayoutManager layout)
		{
			layoutManager = layout;
		}

		/// <summary>
		/// Decorations are kept but never asked for offsets or drawn, unlike the real RecyclerView.
		/// </summary>
		public void AddItemDecoration (ItemDecoration decor) => decorations.Add (decor);

		readonly List<ItemDecoration> decorations = new List<ItemDecoration> ();

		bool populatePending;

		// as Android's layout pass: the item views are made on the main loop's next turn, not while the adapter is set or
		// notifies (a view binding the list's item click after its items gives its rows the click)
		internal void RequestPopulate ()
		{
			if (populatePending)
				return;
			populatePending = true;
			new Android.OS.Handler (Android.OS.Looper.MainLooper).Post (() => {
				populatePending = false;
				Populate ();
			});
		}

		// one item view per position, in order
		void Populate ()
		{
			foreach (var holder in holders)
				RemoveView (holder.ItemView);
			holders.Clear ();
			if (adapter == null)
				return;
			for (var position = 0; position < adapter.ItemCount; position++) {
				var holder = adapter.OnCreateViewHolder (this, adapter.GetItemViewType (position));
				holder.AdapterPosition = position;
				adapter.OnBindViewHolder (holder, position);
				holders.Add (holder);
				AddView (holder.ItemView);
			}
		}

		[Register ("androidx/recyclerview/widget/RecyclerView$Adapter", DoNotGenerateAcw = true)]
		public abstract partial class Adapter : Java.Lang.Object
		{
			readonly List<RecyclerView> views = new List<RecyclerView> ();

			protected Adapter () { }
			protected Adapter (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

			public abstract int ItemCount { get; }
			public virtual int GetItemViewType (int position) => 0;
			public virtual long GetItemId (int position) => -1;
			public abstract ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType);
			public abstract void OnBindViewHolder (ViewHolder holder, int position);

			internal void Attach (RecyclerView view) => views.Add (view);

			internal void Detach (RecyclerView view)
			{
				views.Remove (view);
				OnDetachedFromRecyclerView (view);
			}

			public virtual void OnDetachedFromRecyclerView (RecyclerView recyclerView) { }

			void Changed ()
			{
				foreach (var view in views.ToArray ())
					view.RequestPopulate ();
			}

			public void NotifyDataSetChanged () => Changed ();
		}

		[Register ("androidx/recyclerview/widget/RecyclerView$ViewHolder", DoNotGenerateAcw = true)]
		public abstract partial class ViewHolder : Java.Lang.Object
		{
			protected ViewHolder (View itemView)
			{
				ItemView = itemView ?? throw new Java.Lang.IllegalArgumentException ("itemView may not be null");
			}

			protected ViewHolder (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

			public View ItemView { get; set; }
			public int AdapterPosition { get; internal set; } = -1;
		}

		[Register ("androidx/recyclerview/widget/RecyclerView$LayoutManager", DoNotGenerateAcw = true)]
		public abstract partial class LayoutManager : Java.Lang.Object
		{
			protected LayoutManager () { }
			protected LayoutManager (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

			public virtual bool SupportsPredictiveItemAnimations () => false;

			/// <summary>Lays out the item views; nothing is measured here, so it places nothing.</summary>
			public virtual void OnLayoutChildren (Recycler recycler, State state) { }
		}

		[Register ("androidx/recyclerview/widget/RecyclerView$ItemDecoration", DoNotGenerateAcw = true)]
		public abstract partial class ItemDecoration : Java.Lang.Object
		{
			protected ItemDecoration () { }
			protected ItemDecoration (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

			public virtual void GetItemOffsets (Android.Graphics.Rect outRect, View view, RecyclerView parent, State state) => outRect.Set (0, 0, 0, 0);
		}

		[Register ("androidx/recyclerview/widget/RecyclerView$Recycler", DoNotGenerateAcw = true)]
		public sealed partial class Recycler : Java.Lang.Object
		{
			internal Recycler () { }
		}

		[Register ("androidx/recyclerview/widget/RecyclerView$State", DoNotGenerateAcw = true)]
		public partial class State : Java.Lang.Object
		{
			public State () { }
		}
	}

	[Register ("androidx/recyclerview/widget/LinearLayoutManager", DoNotGenerateAcw = true)]
	public partial class LinearLayoutManager : RecyclerView.LayoutManager
	{
		public const int Horizontal = 0;
		public const int Vertical = 1;

		public LinearLayoutManager (Context context) : this (context, Vertical, false) { }

		public LinearLayoutManager (Context context, int orientation, bool reverseLayout)
		{
			// No orientation check here; the real class throws IllegalArgumentException for
			// anything but Horizontal or Vertical.
			Orientation = orientation;
			ReverseLayout = reverseLayout;
		}

		/// <summary>
		/// The XML attributes are ignored here (always vertical, not reversed), where the real
		/// class reads orientation and reverseLayout from them.
		/// </summary>
		public LinearLayoutManager (Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this (context) { }

		/// <summary>Scrolls so that item sits at that offset; nothing is laid out here, so nothing moves.</summary>
		public virtual void ScrollToPositionWithOffset (int position, int offset) { }

		/// <summary>The last item wholly on screen; nothing is laid out here, so none (-1, RecyclerView.NoPosition).</summary>
		public virtual int FindLastCompletelyVisibleItemPosition () => -1;

		protected LinearLayoutManager (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public int Orientation { get; set; }
		public bool ReverseLayout { get; set; }
	}

	[Register ("androidx/recyclerview/widget/DividerItemDecoration", DoNotGenerateAcw = true)]
	public partial class DividerItemDecoration : RecyclerView.ItemDecoration
	{
		public const int Horizontal = 0;
		public const int Vertical = 1;

		public DividerItemDecoration (Context context, int orientation)
		{
			// Only the orientation is kept: no divider drawable is read or drawn, and an invalid
			// orientation does not throw as in the real class.
			Orientation = orientation;
		}

		public int Orientation { get; set; }
	}

	[Register ("androidx/recyclerview/widget/GridLayoutManager", DoNotGenerateAcw = true)]
	public partial class GridLayoutManager : LinearLayoutManager
	{
		public GridLayoutManager (Context context, int spanCount) : base (context)
		{
			// A span count below 1 is accepted here; the real GridLayoutManager throws
			// IllegalArgumentException.
			SpanCount = spanCount;
		}

		public GridLayoutManager (Context context, int spanCount, int orientation, bool reverseLayout) : base (context, orientation, reverseLayout)
		{
			SpanCount = spanCount;
		}

		protected GridLayoutManager (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public int SpanCount { get; set; }
	}
}
