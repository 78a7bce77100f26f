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

		/// <summary>
		/// Null until SetCardBackgroundColor is called, as no attribute is read; AndroidX takes a
		/// default from the theme.
		/// </summary>
		public Android.Content.Res.ColorStateList CardBackgroundColor { get; private set; }

		public virtual void SetCardBackgroundColor (int color) => CardBackgroundColor = Android.Content.Res.ColorStateList.ValueOf (new Android.Graphics.Color (color));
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

		/// <summary>Raised when the user pulls to refresh (no touch screen here).</summary>
		public event EventHandler Refresh;

		public virtual bool Refreshing { get; set; }

		/// <summary>
		/// The colours are dropped here; AndroidX sets them on the refresh spinner.
		/// </summary>
		public virtual void SetColorSchemeResources (params int [] colorResIds) { }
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

		public override ViewGroup.LayoutParams GenerateLayoutParams (IAttributeSet attrs) => new LayoutParams (Context, attrs);

		[Register ("androidx/percentlayout/widget/PercentRelativeLayout$LayoutParams", DoNotGenerateAcw = true)]
		public new partial class LayoutParams : RelativeLayout.LayoutParams
		{
			public LayoutParams (Context c, IAttributeSet attrs) : base (c, attrs) { }
			public LayoutParams (int width, int height) : base (width, height) { }

			/// <summary>
			/// The percentages are not read from the layout's attributes and stay -1 until set;
			/// AndroidX parses layout_widthPercent and the like.
			/// </summary>
			public PercentLayoutHelper.PercentLayoutInfo PercentLayoutInfo { get; } = new PercentLayoutHelper.PercentLayoutInfo ();
		}
	}

	[Register ("androidx/percentlayout/widget/PercentLayoutHelper", DoNotGenerateAcw = true)]
	public partial class PercentLayoutHelper : Java.Lang.Object
	{
		PercentLayoutHelper () { }

		[Register ("androidx/percentlayout/widget/PercentLayoutHelper$PercentLayoutInfo", DoNotGenerateAcw = true)]
		public partial class PercentLayoutInfo : Java.Lang.Object
		{
			public PercentLayoutInfo () { }

			public float WidthPercent { get; set; } = -1;
			public float HeightPercent { get; set; } = -1;
		}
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
