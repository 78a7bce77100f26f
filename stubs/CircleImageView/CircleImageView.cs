// Stand-in for CircleImageView (Refractored.Controls.CircleImageView, the binding of hdodenhof's
// CircleImageView): an ImageView that would draw its image cropped to a circle; nothing is drawn here.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Widget;

namespace Refractored.Controls
{
	[Register ("de/hdodenhof/circleimageview/CircleImageView", DoNotGenerateAcw = true)]
	public partial class CircleImageView : ImageView
	{
		public CircleImageView (Context context) : base (context) { }
		public CircleImageView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public CircleImageView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected CircleImageView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
