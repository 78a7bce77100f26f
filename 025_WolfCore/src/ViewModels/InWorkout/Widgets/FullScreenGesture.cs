/*
 * A widget gesture started in the middle of the screen that enters or leaves full screen. Its
 * allowed direction comes from the enterFullScreen flag instead of widget states, and a completed
 * swipe runs the manager's full-screen toggle rather than completing each animator's move.
 */
using System.CodeDom.Compiler;

using MvvmCross.FieldBinding;

using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

using System.Collections.Generic;
using System.Drawing;

namespace Wolf.Core.ViewModels.InWorkout.Widgets
{
    public class FullScreenGesture : WidgetGesture
    {
        private readonly bool enterFullScreen;

        private WidgetManager widgetManager;

        public FullScreenGesture(List<IWidgetAnimator> animators, PointF start,WidgetManager widgetManager, bool enterFullScreen)
            : base(animators, ScreenArea.Middle, start, widgetManager)
        {
            this.widgetManager = widgetManager;
            this.enterFullScreen = enterFullScreen;
        }

        protected override SwipeDirection DetermineValidSwipeDirection()
        {
            // Up enters full screen and Down leaves it, whatever state the widgets are in.
            return enterFullScreen == true ? SwipeDirection.Up : SwipeDirection.Down;
        }

        protected override void CompleteOrCancelGesture(bool completeGesture)
        {
            if (completeGesture)
            {
                // Animators are not told to complete here; the toggle command takes over the
                // transition.
                widgetManager.ToggleFullScreen.Execute(null);
            }
            else
            {
                foreach (IWidgetAnimator animator in widgets)
                {
                    // A failed swipe returns every dragged animator to its starting position.
                    animator.CancelMove();
                }
            }
        }
    }
}
