// Stand-in for the old Android Support Library names (Xamarin.Android.Support.*) that 024's older files still
// use: each is the AndroidX type it became (a subclass, so it is that type wherever the AndroidX one is expected).
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Support.V7.Widget
{
	[Register ("android/support/v7/widget/SwitchCompat", DoNotGenerateAcw = true)]
	public partial class SwitchCompat : AndroidX.AppCompat.Widget.SwitchCompat
	{
		public SwitchCompat (Context context) : base (context) { }
		public SwitchCompat (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public SwitchCompat (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected SwitchCompat (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/support/v7/widget/CardView", DoNotGenerateAcw = true)]
	public partial class CardView : AndroidX.CardView.Widget.CardView
	{
		public CardView (Context context) : base (context) { }
		public CardView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public CardView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected CardView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}

namespace Android.Support.V7.App
{
	[Register ("android/support/v7/app/AppCompatActivity", DoNotGenerateAcw = true)]
	public partial class AppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
	{
		public AppCompatActivity () { }
		protected AppCompatActivity (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/support/v7/app/AlertDialog", DoNotGenerateAcw = true)]
	public partial class AlertDialog : AndroidX.AppCompat.App.AlertDialog
	{
		/// <summary>
		/// Unlike the support library's binding, whose AlertDialog also has a protected constructor
		/// taking a cancelable flag and cancel listener and one taking (IntPtr,
		/// JniHandleOwnership), this stub has only these two constructors.
		/// </summary>
		protected AlertDialog (Context context) : base (context) { }
		protected AlertDialog (Context context, int themeResId) : base (context, themeResId) { }
	}
}

namespace Android.Support.Constraints
{
	[Register ("android/support/constraint/ConstraintLayout", DoNotGenerateAcw = true)]
	public partial class ConstraintLayout : AndroidX.ConstraintLayout.Widget.ConstraintLayout
	{
		public ConstraintLayout (Context context) : base (context) { }
		public ConstraintLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public ConstraintLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected ConstraintLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}

	[Register ("android/support/constraint/ConstraintSet", DoNotGenerateAcw = true)]
	public partial class ConstraintSet : AndroidX.ConstraintLayout.Widget.ConstraintSet
	{
		public ConstraintSet () { }
	}
}

namespace Android.Support.V4.Content
{
	[Register ("android/support/v4/content/ContextCompat", DoNotGenerateAcw = true)]
	public partial class ContextCompat : AndroidX.Core.Content.ContextCompat
	{
		protected ContextCompat (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
