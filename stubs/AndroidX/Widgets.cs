// Stand-in for the AndroidX container widgets 024 uses: CardView, SwipeRefreshLayout, PercentRelativeLayout,
// CoordinatorLayout (Xamarin.AndroidX.CardView, .SwipeRefreshLayout, .PercentLayout, .CoordinatorLayout).
// They are the stubs/Android layouts they extend; nothing is drawn.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AndroidX.CardView.Widget
{
	[Register ("androidx/cardview/widget/CardView", DoNotGenerateAcw = true)]
	public partial class CardView : FrameLayout
	{
		public CardView (Context context) : base (context) { }
		public CardView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public CardView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected CardView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
	[Register ("androidx/swiperefreshlayout/widget/SwipeRefreshLayout", DoNotGenerateAcw = true)]
	public partial class SwipeRefreshLayout : ViewGroup
	{
		public SwipeRefreshLayout (Context context) : base (context) { }
		public SwipeRefreshLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		protected SwipeRefreshLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace AndroidX.PercentLayout.Widget
{
	[Register ("androidx/percentlayout/widget/PercentRelativeLayout", DoNotGenerateAcw = true)]
	public partial class PercentRelativeLayout : RelativeLayout
	{
		public PercentRelativeLayout (Context context) : base (context) { }
		public PercentRelativeLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public PercentRelativeLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected PercentRelativeLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace AndroidX.CoordinatorLayout.Widget
{
	[Register ("androidx/coordinatorlayout/widget/CoordinatorLayout", DoNotGenerateAcw = true)]
	public partial class CoordinatorLayout : ViewGroup
	{
		public CoordinatorLayout (Context context) : base (context) { }
		public CoordinatorLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public CoordinatorLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected CoordinatorLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
