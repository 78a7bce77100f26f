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

		readonly System.Collections.Generic.List<Android.Animation.Animator.IAnimatorListener> listeners = new System.Collections.Generic.List<Android.Animation.Animator.IAnimatorListener> ();
		float minProgress;
		float maxProgress = 1;
		float progress;

		public bool IsAnimating { get; private set; }
		public bool Looping { get; private set; }

		/// <summary>The frame shown, from 0 (start) to 1 (end), held within the min/max range.</summary>
		public float Progress {
			get => progress;
			set => progress = Math.Max (minProgress, Math.Min (maxProgress, value));
		}

		public void AddAnimatorListener (Android.Animation.Animator.IAnimatorListener listener) => listeners.Add (listener);
		public void RemoveAnimatorListener (Android.Animation.Animator.IAnimatorListener listener) => listeners.Remove (listener);

		public void Loop (bool loop) => Looping = loop;

		public void SetMinAndMaxProgress (float minProgress, float maxProgress)
		{
			if (minProgress > maxProgress)
				throw new ArgumentException ("minProgress (" + minProgress + ") must be <= maxProgress (" + maxProgress + ")");
			this.minProgress = minProgress;
			this.maxProgress = maxProgress;
			Progress = progress;
		}

		// nothing is drawn, so the animation does not advance: it plays (or not) at its current frame
		public void ResumeAnimation () => IsAnimating = true;
		public void PauseAnimation () => IsAnimating = false;
		public void CancelAnimation () => IsAnimating = false;
	}
}
