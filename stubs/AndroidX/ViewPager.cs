// Stand-in for AndroidX ViewPager (Xamarin.AndroidX.ViewPager): ViewPager and PagerAdapter. No screen here:
// the pager holds the pages its adapter makes for the current item and the one on each side, and changing
// the current item raises PageSelected; a sideways drag (touch events) moves it one page.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
	[Register ("androidx/viewpager/widget/ViewPager", DoNotGenerateAcw = true)]
	public partial class ViewPager : ViewGroup
	{
		PagerAdapter adapter;
		int currentItem;
		readonly Dictionary<int, Java.Lang.Object> pages = new Dictionary<int, Java.Lang.Object> ();

		public ViewPager (Context context) : base (context) { }
		public ViewPager (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected ViewPager (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public event EventHandler<PageSelectedEventArgs> PageSelected;
		/// <summary>
		/// PageScrolled and PageScrollStateChanged are never raised in this stub, and no listener's
		/// OnPageScrolled or OnPageScrollStateChanged is called; AndroidX raises them while the
		/// pages scroll.
		/// </summary>
		public event EventHandler<PageScrolledEventArgs> PageScrolled;
		public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;

		public virtual PagerAdapter Adapter {
			get => adapter;
			set {
				DestroyPages ();
				adapter = value;
				adapter?.Attach (this);
				currentItem = 0;
				Populate ();
			}
		}

		public virtual int CurrentItem {
			get => currentItem;
			set => SetCurrentItem (value, true);
		}

		/// <summary>
		/// smoothScroll is ignored: the item changes at once, where AndroidX animates the scroll
		/// when it is true.
		/// </summary>
		public virtual void SetCurrentItem (int item, bool smoothScroll)
		{
			if (adapter == null || adapter.Count == 0)
				return;
			item = Math.Max (0, Math.Min (item, adapter.Count - 1));
			var changed = item != currentItem;
			currentItem = item;
			Populate ();
			if (!changed)
				return;
			foreach (var listener in pageChangeListeners.ToArray ())
				listener.OnPageSelected (item);
			PageSelected?.Invoke (this, new PageSelectedEventArgs (item));
		}

		// ---- the drag: a finger moved sideways past the touch slop drags the pages; lifted past the fling
		// distance (25 dp; a dp is a pixel here), the pager settles on the next page that way, if it can scroll there

		const int FlingDistance = 25;
		float downX, downY;
		bool dragging;

		public override bool CanScrollHorizontally (int direction)
			=> adapter != null && (direction < 0 ? currentItem > 0 : direction > 0 && currentItem < adapter.Count - 1);

		/// <summary>Takes the gesture from the pages once the finger moves sideways more than it moves up or down.</summary>
		public override bool OnInterceptTouchEvent (MotionEvent ev)
		{
			if (ev.ActionMasked == MotionEventActions.Down)
				(downX, downY, dragging) = (ev.GetX (), ev.GetY (), false);
			else if (ev.ActionMasked == MotionEventActions.Move) {
				var (dx, dy) = (Math.Abs (ev.GetX () - downX), Math.Abs (ev.GetY () - downY));
				dragging |= dx > ViewConfiguration.Get (Context).ScaledTouchSlop && dx * 0.5f > dy;
			}
			return dragging;
		}

		public override bool OnTouchEvent (MotionEvent ev)
		{
			if (adapter == null || adapter.Count == 0)
				return false;
			switch (ev.ActionMasked) {
			case MotionEventActions.Down:
				(downX, downY, dragging) = (ev.GetX (), ev.GetY (), false);
				break;
			case MotionEventActions.Move:
				dragging |= Math.Abs (ev.GetX () - downX) > ViewConfiguration.Get (Context).ScaledTouchSlop;
				break;
			case MotionEventActions.Up:
				var dragged = ev.GetX () - downX;
				var direction = dragged < 0 ? 1 : -1;
				// Only the drag distance decides here; AndroidX also weighs the fling's velocity
				// and how far the page has moved.
				if (dragging && Math.Abs (dragged) > FlingDistance && CanScrollHorizontally (direction))
					SetCurrentItem (currentItem + direction, true);
				dragging = false;
				break;
			case MotionEventActions.Cancel:
				dragging = false;
				break;
			}
			return true;
		}

		readonly List<IOnPageChangeListener> pageChangeListeners = new List<IOnPageChangeListener> ();

		public virtual void AddOnPageChangeListener (IOnPageChangeListener listener) => pageChangeListeners.Add (listener);

		public virtual void RemoveOnPageChangeListener (IOnPageChangeListener listener) => pageChangeListeners.Remove (listener);

		public override ViewGroup.LayoutParams GenerateLayoutParams (IAttributeSet attrs) => new LayoutParams (Context, attrs);

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams () => new LayoutParams ();

		[Register ("androidx/viewpager/widget/ViewPager$LayoutParams", DoNotGenerateAcw = true)]
		public new partial class LayoutParams : ViewGroup.LayoutParams
		{
			public LayoutParams () : base (MatchParent, MatchParent) { }
			public LayoutParams (Context context, IAttributeSet attrs) : base (context, attrs) { }
		}

		[Register ("androidx/viewpager/widget/ViewPager$OnPageChangeListener", "", "AndroidX.ViewPager.Widget.ViewPager/IOnPageChangeListenerInvoker")]
		public partial interface IOnPageChangeListener : IJavaObject
		{
			void OnPageScrolled (int position, float positionOffset, int positionOffsetPixels);
			void OnPageSelected (int position);
			void OnPageScrollStateChanged (int state);
		}

		int offscreenPageLimit = 1;

		// as Android's: at least 1, and a new limit makes (or drops) the pages within it at once
		public int OffscreenPageLimit {
			get => offscreenPageLimit;
			set {
				value = Math.Max (1, value);
				if (value == offscreenPageLimit)
					return;
				offscreenPageLimit = value;
				Populate ();
			}
		}

		void DestroyPages ()
		{
			if (adapter == null)
				return;
			adapter.StartUpdate (this);
			foreach (var page in pages)
				adapter.DestroyItem (this, page.Key, page.Value);
			pages.Clear ();
			adapter.FinishUpdate (this);
		}

		// the pages within the offscreen limit of the current item exist; the others do not
		internal void Populate ()
		{
			if (adapter == null)
				return;
			adapter.StartUpdate (this);
			var first = Math.Max (0, currentItem - OffscreenPageLimit);
			var last = Math.Min (adapter.Count - 1, currentItem + OffscreenPageLimit);
			foreach (var position in new List<int> (pages.Keys))
				if (position < first || position > last) {
					adapter.DestroyItem (this, position, pages [position]);
					pages.Remove (position);
				}
			for (var position = first; position <= last; position++)
				if (!pages.ContainsKey (position))
					pages [position] = adapter.InstantiateItem (this, position);
			if (pages.TryGetValue (currentItem, out var current))
				adapter.SetPrimaryItem (this, currentItem, current);
			adapter.FinishUpdate (this);
		}

		/// <summary>
		/// Every page is destroyed and made again; AndroidX asks the adapter where each page now is
		/// and, by default, keeps them.
		/// </summary>
		internal void DataSetChanged ()
		{
			DestroyPages ();
			if (adapter != null && currentItem >= adapter.Count)
				currentItem = Math.Max (0, adapter.Count - 1);
			Populate ();
		}

		public partial class PageSelectedEventArgs : EventArgs
		{
			public PageSelectedEventArgs (int position) { Position = position; }
			public int Position { get; }
		}

		public partial class PageScrolledEventArgs : EventArgs
		{
			public PageScrolledEventArgs (int position, float positionOffset, int positionOffsetPixels)
			{
				Position = position;
				PositionOffset = positionOffset;
				PositionOffsetPixels = positionOffsetPixels;
			}

			public int Position { get; }
			public float PositionOffset { get; }
			public int PositionOffsetPixels { get; }
		}

		public partial class PageScrollStateChangedEventArgs : EventArgs
		{
			public PageScrollStateChangedEventArgs (int state) { State = state; }
			public int State { get; }
		}
	}

	[Register ("androidx/viewpager/widget/PagerAdapter", DoNotGenerateAcw = true)]
	public abstract partial class PagerAdapter : Java.Lang.Object
	{
		readonly List<ViewPager> pagers = new List<ViewPager> ();

		protected PagerAdapter () { }
		protected PagerAdapter (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		public abstract int Count { get; }
		public abstract bool IsViewFromObject (View view, Java.Lang.Object @object);
		public virtual Java.Lang.Object InstantiateItem (ViewGroup container, int position) => throw new Java.Lang.UnsupportedOperationException ("Required method instantiateItem was not overridden");
		public virtual void DestroyItem (ViewGroup container, int position, Java.Lang.Object @object) => throw new Java.Lang.UnsupportedOperationException ("Required method destroyItem was not overridden");
		public virtual void StartUpdate (ViewGroup container) { }
		public virtual void FinishUpdate (ViewGroup container) { }
		public virtual void SetPrimaryItem (ViewGroup container, int position, Java.Lang.Object @object) { }

		public virtual void NotifyDataSetChanged ()
		{
			foreach (var pager in pagers.ToArray ())
				pager.DataSetChanged ();
		}

		internal void Attach (ViewPager pager) => pagers.Add (pager);
	}
}
