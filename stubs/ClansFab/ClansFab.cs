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

		ImageView menuIconView;

		/// <summary>The icon on the menu's own button.</summary>
		public ImageView MenuIconView => menuIconView ??= new ImageView (Context);

		/// <summary>The animation that turns the icon when the menu opens and closes.</summary>
		public Android.Animation.AnimatorSet IconToggleAnimatorSet { get; set; }

		public bool IsOpened { get; private set; }
		public int MenuButtonColorNormal { get; private set; }
		public int MenuButtonColorPressed { get; private set; }

		/// <summary>Shows the menu's buttons (nothing is animated here).</summary>
		public virtual void Open (bool animate) => IsOpened = true;

		public virtual void Close (bool animate) => IsOpened = false;

		public void SetMenuButtonColorNormalResId (int colorResId) => MenuButtonColorNormal = (int) Context.Resources.GetColor (colorResId, null);
		public void SetMenuButtonColorPressedResId (int colorResId) => MenuButtonColorPressed = (int) Context.Resources.GetColor (colorResId, null);
	}

	[Register ("com/github/clans/fab/FloatingActionButton", DoNotGenerateAcw = true)]
	public partial class FloatingActionButton : ImageButton
	{
		public FloatingActionButton (Context context) : base (context) { }
		public FloatingActionButton (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public FloatingActionButton (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected FloatingActionButton (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>The label shown beside the button when its menu is open.</summary>
		public string LabelText { get; set; }
	}
}
