// Stand-in for the old Android Support Design names (Xamarin.Android.Support.Design) that 024's older files
// still use: each is the Material type it became (a subclass).
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Support.Design.Widget
{
	[Register ("android/support/design/widget/TextInputLayout", DoNotGenerateAcw = true)]
	public partial class TextInputLayout : Google.Android.Material.TextField.TextInputLayout
	{
		public TextInputLayout (Context context) : base (context) { }
		public TextInputLayout (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public TextInputLayout (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected TextInputLayout (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
