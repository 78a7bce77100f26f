// Stand-in for the Android view types (Mono.Android) the app's view helpers use: Android.Views,
// Android.Views.InputMethods, Android.Widget, Android.Graphics.Color, AndroidX ContextCompat.
// No window system here: nothing is laid out, drawn or focused; a view's size and position are zero.
using System;
using Android.Content;
using Android.Runtime;

namespace Android.OS
{
	[Register ("android/os/IBinder", "", "Android.OS.IBinderInvoker")]
	public partial interface IBinder : IJavaObject
	{
	}
}

namespace Android.Views
{
	[Register ("android/view/ContextThemeWrapper", DoNotGenerateAcw = true)]
	public partial class ContextThemeWrapper : ContextWrapper
	{
		public ContextThemeWrapper (Context baseContext) : base (baseContext) { }
		public ContextThemeWrapper (Context @base, int themeResId) : base (@base) { }
		public ContextThemeWrapper (Context @base, Android.Content.Res.Resources.Theme theme) : base (@base) { }
		protected ContextThemeWrapper (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/view/MotionEvent", DoNotGenerateAcw = true)]
	public sealed partial class MotionEvent : Java.Lang.Object
	{
		readonly float x;
		readonly float y;

		MotionEvent (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float GetX () => x;
		public float GetY () => y;
	}

	[Register ("android/view/ViewConfiguration", DoNotGenerateAcw = true)]
	public partial class ViewConfiguration : Java.Lang.Object
	{
		const int TouchSlopDp = 8;

		readonly int scaledTouchSlop;

		ViewConfiguration (int scaledTouchSlop)
		{
			this.scaledTouchSlop = scaledTouchSlop;
		}

		/// <summary>The configuration for a context; at density 1 (no display here) a dp is a pixel.</summary>
		public static ViewConfiguration Get (Context context) => new ViewConfiguration (TouchSlopDp);

		/// <summary>How far, in pixels, a touch may move and still count as a tap.</summary>
		public int ScaledTouchSlop => scaledTouchSlop;

		public static float ScrollFriction => 0.015f;
		public static int LongPressTimeout => 500;
		public static int TapTimeout => 100;
		public static int DoubleTapTimeout => 300;
		/// <summary>The speed, in pixels a second, past which a lifted finger flings (50 dp/s).</summary>
		internal const int MinimumFlingVelocity = 50;
	}
}

namespace Android.Views.InputMethods
{
	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0,
	}

	[Flags]
	public enum ShowFlags
	{
		Implicit = 1,
		Forced = 2,
	}

	[Register ("android/view/inputmethod/InputMethodManager", DoNotGenerateAcw = true)]
	public sealed partial class InputMethodManager : Java.Lang.Object
	{
		internal InputMethodManager (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>Hides the soft keyboard of that window; no keyboard is shown here, so it hides nothing.</summary>
		public bool HideSoftInputFromWindow (Android.OS.IBinder windowToken, HideSoftInputFlags flags) => false;

		/// <summary>Shows the soft keyboard for the view; there is none here.</summary>
		public bool ShowSoftInput (Android.Views.View view, ShowFlags flags) => false;
		public void ToggleSoftInput (ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
		public bool IsActive => false;
		public bool IsAcceptingText => false;
	}
}

namespace AndroidX.Core.Content
{
	[Register ("androidx/core/content/ContextCompat", DoNotGenerateAcw = true)]
	public partial class ContextCompat : Java.Lang.Object
	{
		protected ContextCompat (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }

		/// <summary>The color resource's ARGB value, from the app's resources.</summary>
		public static int GetColor (Context context, int id) => context.Resources.GetColor (id).ToArgb ();
	}
}
