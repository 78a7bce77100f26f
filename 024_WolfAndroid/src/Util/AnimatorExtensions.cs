/*
 * Turns an Android animation into an awaitable Task that completes when the animation ends, and
 * disposes the animation afterwards. Both StartWithDisposal overloads register a token callback
 * that cancels the animator, attach an AnimatorEndTcsListener, start the animation and await the
 * listener's task. A cancellation surfaces as TaskCanceledException, which is swallowed so the
 * caller's await returns normally. After start, the finally block removes the token registration
 * and disposes the animator.
 */
using Android.Animation;
using Android.Views.Animations;
using fenreVio.Extensions.Android;
using fenreVio.Logger;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Wolf.Android.Util
{
    public static class AnimatorExtensions
    {
        /// <summary>
        /// Completes the shared task on end and cancels it on cancel; the TrySet calls let the
        /// first outcome win, so an end reported after a cancel changes nothing.
        /// </summary>
        private class AnimatorEndTcsListener : Java.Lang.Object, Animator.IAnimatorListener
        {
            private readonly TaskCompletionSource<object> tcs;

            public AnimatorEndTcsListener(TaskCompletionSource<object> tcs)
            {
                this.tcs = tcs;
            }
            public void OnAnimationCancel(Animator animation)
            {
                tcs.TrySetCanceled();
            }

            public void OnAnimationEnd(Animator animation)
            {
                tcs.TrySetResult(null);
            }

            public void OnAnimationRepeat(Animator animation)
            {
            }

            public void OnAnimationStart(Animator animation)
            {
            }
        }

        /// <summary>
        /// SetListener replaces any listener already set on the view animator; a null animator
        /// returns at once with a completed task.
        /// </summary>
        public static async Task StartWithDisposal(this global::Android.Views.ViewPropertyAnimator animator, CancellationToken token = default(CancellationToken))
        {
            if (animator == null)
                return;

            var registration = token.Register(() => 
            {
                // Ignore an ObjectDisposedException if animator was disposed prior to cancel
                try
                {
                    animator.Cancel();
                }
                catch (ObjectDisposedException)
                {                    
                }
            });

            try
            {
                var tcs = new TaskCompletionSource<object>();
                animator.SetListener(new AnimatorEndTcsListener(tcs))
                          .Start();                    
                await tcs.Task;
            }
            catch (TaskCanceledException ex)
            {
                // If task is canceled just return
                Log.Debug("Animator", $"AnimatorExtensions - TaskCanceledException in StartWithDisposal {ex}");
            }
            finally
            {
                registration.Dispose();
                animator = animator.DisposeSafe();
            }
        }

        /// <summary>
        /// For an Animator the listener is added alongside existing ones, and unlike the view
        /// overload, a cancellation here is not logged.
        /// </summary>
        public static async Task StartWithDisposal(this global::Android.Animation.Animator animator, CancellationToken token = default(CancellationToken))
        {
            if (animator == null)
                return;

            var registration = token.Register(() => 
            {
                // Ignore an ObjectDisposedException if animator was disposed prior to cancel
                try
                {
                    animator.Cancel();
                }
                catch (ObjectDisposedException)
                {
                }
            });

            try
            {
                var tcs = new TaskCompletionSource<object>();
                animator.AddListener(new AnimatorEndTcsListener(tcs));
                animator.Start();                
                await tcs.Task;
            }
            catch (TaskCanceledException)
            {
                // If task is canceled just return
            }
            finally
            {
                registration.Dispose();
                // The animator is disposed here, but the local is not reassigned because it is not
                // used again.
                animator.DisposeSafe();
            }
        }
    }
}
