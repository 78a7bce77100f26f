// Stand-in for Clans FloatingActionButton (Clans.Fab, Xamarin binding): FloatingActionMenu and its
// FloatingActionButton. The menu is a view group of its buttons; nothing is animated.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Clans.Fab
{
	[Register ("com/github/clans/fab/FloatingActionMenu", DoNotGenerateAcw = true)]
	public partial class FloatingActionMenu : ViewGroup
	{
		public FloatingActionMenu (Context context) : base (context) { }
		public FloatingActionMenu (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public FloatingActionMenu (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected FloatingActionMenu (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("com/github/clans/fab/FloatingActionButton", DoNotGenerateAcw = true)]
	public partial class FloatingActionButton : ImageButton
	{
		public FloatingActionButton (Context context) : base (context) { }
		public FloatingActionButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public FloatingActionButton (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected FloatingActionButton (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
