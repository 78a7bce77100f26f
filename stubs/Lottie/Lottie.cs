// Stand-in for Lottie for Android (Com.Airbnb.Lottie, Xamarin binding): LottieAnimationView.
// No animation engine here: the view keeps its progress, range and loop setting; playing draws nothing.
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Com.Airbnb.Lottie
{
	[Register ("com/airbnb/lottie/LottieAnimationView", DoNotGenerateAcw = true)]
	public partial class LottieAnimationView : AndroidX.AppCompat.Widget.AppCompatImageView
	{
		public LottieAnimationView (Context context) : base (context) { }
		public LottieAnimationView (Context context, IAttributeSet attrs) : base (context, attrs) { }
		public LottieAnimationView (Context context, IAttributeSet attrs, int defStyleAttr) : base (context, attrs, defStyleAttr) { }
		protected LottieAnimationView (IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer) { }
	}
}
