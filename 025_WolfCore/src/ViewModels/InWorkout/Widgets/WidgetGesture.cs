/*
 * Tracks one drag over one or more widget animators: the caller passes each touch point to
 * GestureChanged and the last point to GestureEnded. On the first move the allowed direction is
 * worked out from the widgets' states and the touched screen area, and once the finger has moved
 * at least 5 units the first direction is locked and checked against it. While that direction
 * holds, every animator is dragged by the distance along the locked axis. At the end the move
 * completes only if the direction still matches and the distance exceeds 50; otherwise it is
 * cancelled. Subclasses can override the direction rule and the completion step.
 */
using System.CodeDom.Compiler;

using MvvmCross.FieldBinding;

using Pelrenia.Core.Console;
using Pelrenia.Core.Util;

using System;
using System.Collections.Generic;
using System.Drawing;

namespace Wolf.Core.ViewModels.InWorkout.Widgets
{
    public class WidgetGesture
    {
        protected List<IWidgetAnimator> widgets { get; }

        private ScreenArea area { get; set; }

        private PointF start { get; set; }

        private SwipeDirection validSwipeDirection { get; set; }

        private SwipeDirection initialSwipeDirection { get; set; }

        protected WidgetManager widgetManager { get; set; }

        public WidgetGesture(List<IWidgetAnimator> animators, ScreenArea area, PointF start, WidgetManager widgetManager)
        {
            widgets = animators;
            this.area = area;
            this.start = start;
            this.widgetManager = widgetManager;
            // NotFarEnough in both fields means "not decided yet", which GestureChanged checks
            // before computing them.
            initialSwipeDirection = SwipeDirection.NotFarEnough;
            validSwipeDirection = SwipeDirection.NotFarEnough;
        }

        protected virtual SwipeDirection DetermineValidSwipeDirection()
        {
            // None remains for an empty list, or for a single widget touched in the middle area.
            SwipeDirection direction = SwipeDirection.None;

            // determine which direction is swipe is valid based on the widget position
            if (widgets.Count == 1)
            {
                IWidgetAnimator animator = widgets[0];
                // A widget that is On is swiped toward its own screen edge; one in any other state
                // is swiped away from it.
                if (animator.State == WidgetState.On)
                {
                    if (area == ScreenArea.LeftSide)                      
                    {
                        direction = SwipeDirection.Left;
                    }
                    else if (area == ScreenArea.RightSide)
                    {
                        direction = SwipeDirection.Right;
                    }
                }                 
                else
                {
                    if (area == ScreenArea.LeftSide)
                    {
                        direction = SwipeDirection.Right;
                    }
                    else if (area == ScreenArea.RightSide)
                    {
                        direction = SwipeDirection.Left;
                    }
                }
            }
            else if (widgets.Count > 1)
            {
                if (area == ScreenArea.LeftSide)                
                {
                    direction = SwipeDirection.Left;
                    
                }
                else if (area == ScreenArea.RightSide)
                {
                   
                    direction = SwipeDirection.Right;
                }

                // the widgets must be a stacked pair
                foreach (IWidgetAnimator widget in widgets)
                {
                    // Any widget that can swipe on and is Off widens the choice to Both, even for
                    // a middle-area touch.
                    if (widget.CanSwipeOn && widget.State == WidgetState.Off)
                    {
                        direction = SwipeDirection.Both;
                    }
                }
            }

            return direction;
        }

        public static SwipeDirection GetSwipeDirection(PointF start, PointF newPoint)
        {
            const int MIN_SWIPE_DISTANCE = 5; // not too sensitive

            float dx = newPoint.X - start.X;
            float dy = newPoint.Y - start.Y;

            // E.g. (0,0) to (3,4) gives distance 5, which is not below 5, and since |dy| 4 exceeds
            // |dx| 3 it yields Down.
            double dis = Math.Sqrt(dx * dx + dy * dy);
            if (dis < MIN_SWIPE_DISTANCE)
            {
                return SwipeDirection.NotFarEnough;
            }

            float absDx = Math.Abs(dx);
            float absDy = Math.Abs(dy);
            // When |dx| equals |dy| the move counts as vertical.
            if (absDx > absDy)
            {
                return dx > 0 ? SwipeDirection.Right : SwipeDirection.Left;
            }
            else
            {
                return dy > 0 ? SwipeDirection.Down : SwipeDirection.Up;
            }
        }

        private void ValidateInitialSwipeDirection(PointF newLocation)
        {
            // determine which direction is being swiped initially - only consider crossing the boundary of No Swipe Threshold
            initialSwipeDirection = GetSwipeDirection(start, newLocation);
            if (initialSwipeDirection == SwipeDirection.NotFarEnough)
            {
                return;
            }

            // only consider the gesture valid if it was a valid direction initially
            if (validSwipeDirection == initialSwipeDirection ||
                (validSwipeDirection == SwipeDirection.Both && (initialSwipeDirection == SwipeDirection.Left || initialSwipeDirection == SwipeDirection.Right)))
            {
                validSwipeDirection = initialSwipeDirection;
            }
            else
            {
                // None is final: the initial direction is no longer NotFarEnough, so neither field
                // is recomputed and the rest of the gesture is ignored.
                validSwipeDirection = SwipeDirection.None;
            }                
        }

        protected bool IsSwipeDirectionValid()
        {
            return initialSwipeDirection != SwipeDirection.NotFarEnough &&
                    validSwipeDirection != SwipeDirection.None;
        }

        public bool GestureChanged(PointF newLocation)
        {
            // Computed on the first move, so widget states are read then rather than at
            // construction.
            if (validSwipeDirection == SwipeDirection.NotFarEnough)
            {
                validSwipeDirection = DetermineValidSwipeDirection();
            }

            // determine which direction is being swiped initially - only consider crossing the boundary of No Swipe Threshold
            if (initialSwipeDirection == SwipeDirection.NotFarEnough)
            {
                ValidateInitialSwipeDirection(newLocation);
            }               

            if (!IsSwipeDirectionValid())
            {
                return false;
            }

            // determine if the swipe direction is still valid based on the initial swipe direction
            if (GetSwipeDirection(start, newLocation) == validSwipeDirection)
            {
                // Only the absolute offset along the locked axis counts, e.g. a Right lock from x
                // 100 to (160, 120) gives 60.
                float dis = Math.Abs(newLocation.X - start.X);
                if (validSwipeDirection == SwipeDirection.Up ||
                    validSwipeDirection == SwipeDirection.Down)
                {
                    dis = Math.Abs(newLocation.Y - start.Y);
                }

                foreach (IWidgetAnimator animator in widgets)
                {
                    // DragTo receives a non-negative magnitude, never a signed offset.
                    animator.DragTo(dis);
                }

                return true;
            }

            return false;
        }

        public void GestureEnded(PointF endLocation)
        {
            // A gesture that never locked a valid direction ends with neither CompleteMove nor
            // CancelMove being called.
            if (!IsSwipeDirectionValid())
            {
                return;
            }

            // cant swipe out of fullscreen
            if (area == ScreenArea.RightSide && validSwipeDirection == SwipeDirection.Left && widgetManager.IsFullScreen.Value)
            {
                CompleteOrCancelGesture(false);
                return;
            }

            bool swipeInitialDirectionValid = GetSwipeDirection(start, endLocation) == validSwipeDirection;
            float distanceToEnd = Math.Abs(endLocation.X - start.X);
            if (validSwipeDirection == SwipeDirection.Up || validSwipeDirection == SwipeDirection.Down)
            {
                distanceToEnd = Math.Abs(endLocation.Y - start.Y);
            }
            // E.g. Right lock from x 100 ending at x 151 gives 51 and completes; ending at x 150
            // cancels.
            bool swipeThresholdPassed = swipeInitialDirectionValid && distanceToEnd > 50f;

            // complete widget toggle state
            CompleteOrCancelGesture(swipeThresholdPassed);
        }

        /// <summary>
        /// The default step completes or cancels each animator on its own.
        /// </summary>
        protected virtual void CompleteOrCancelGesture(bool completeGesture)
        {
            foreach (IWidgetAnimator animator in widgets)
            {
                if (completeGesture)
                {
                    animator.CompleteMove();
                }
                else
                {
                    animator.CancelMove();
                }
            }
        }
    }
}
