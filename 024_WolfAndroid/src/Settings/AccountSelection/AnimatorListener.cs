using System;
using Android.Animation;

namespace Wolf.Android.Settings.AccountSelection
{
    /// <summary>
    /// An animator listener made of the actions to run when the animation starts and when it ends (either may be
    /// null); cancel and repeat are not listened for.
    /// </summary>
    public class AnimatorListener : Java.Lang.Object, Animator.IAnimatorListener
    {
        private readonly Action<Animator> onStart;
        private readonly Action<Animator> onEnd;

        public AnimatorListener(Action<Animator> onStart, Action<Animator> onEnd)
        {
            this.onStart = onStart;
            this.onEnd = onEnd;
        }

        public void OnAnimationStart(Animator animation) => onStart?.Invoke(animation);

        public void OnAnimationEnd(Animator animation) => onEnd?.Invoke(animation);

        public void OnAnimationCancel(Animator animation)
        {
        }

        public void OnAnimationRepeat(Animator animation)
        {
        }
    }
}
