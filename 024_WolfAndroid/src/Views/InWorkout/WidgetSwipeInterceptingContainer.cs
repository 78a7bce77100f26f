/*
 * Intercepts vertical swipes over a workout screen and hands them to a widget gesture, but only
 * while the workout is running, ready or paused. SetupSwiping must be called first to supply the
 * view model, its widget manager and the header height. A down touch stores the start point. The
 * first move with a recognised direction asks the widget manager for a gesture, and the container
 * takes over the touch stream only while that gesture reports a change. OnTouchEvent then feeds
 * later moves to the gesture and ends it on up or cancel.
 */
using System;
using System.Drawing;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.ConstraintLayout.Widget;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.InWorkout.Widgets;

namespace Wolf.Android.Views.InWorkout
{
	public class WidgetSwipeInterceptingContainer : ConstraintLayout
	{
		InWorkoutViewModel viewModel;
		WidgetManager widgetManager;
		WidgetGesture widgetGesture;
		PointF startPoint;
		bool gestureDirectionNeeded;
		int headerHeight;

		public WidgetSwipeInterceptingContainer(Context context) : base(context)
		{
		}

		public WidgetSwipeInterceptingContainer(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public WidgetSwipeInterceptingContainer(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		public void SetupSwiping(InWorkoutViewModel viewModel, int headerHeight)
		{
			this.viewModel = viewModel;
			this.widgetManager = viewModel.widgetManager;
			this.headerHeight = headerHeight;
		}

		public override bool OnInterceptTouchEvent(MotionEvent ev)
		{
			// In any other mode children receive touches normally.
			if (viewModel.WorkoutMode.Value != Pelrenia.Core.Console.ConsoleState.Running
				&& viewModel.WorkoutMode.Value != Pelrenia.Core.Console.ConsoleState.Ready
				&& viewModel.WorkoutMode.Value != Pelrenia.Core.Console.ConsoleState.Paused) {
				return false;
			}
			var isGestureBeingIntercepted = false;
			if (ev.Action == MotionEventActions.Down) {
				startPoint = new PointF(ev.GetX(), ev.GetY());
				gestureDirectionNeeded = true;
				widgetGesture = null;
			} else if (ev.Action == MotionEventActions.Move) {
				var x = ev.GetX();
				var y = ev.GetY();

				if (gestureDirectionNeeded) {
					var gestureDirection = WidgetGesture.GetSwipeDirection(startPoint, new PointF(x, y));
					if (gestureDirection != SwipeDirection.None) {
						if (gestureDirection == SwipeDirection.Up) {

							viewModel.upSwipeTime = DateTime.Now;
						} else if (gestureDirection == SwipeDirection.Down) {
							viewModel.downSwipeTime = DateTime.Now;
						}
						// Example: an up swipe at 0 ms followed by a down swipe at 300 ms gives
						// 300, which falls in [0, 400), so the down swipe is not intercepted.
						// gestureDirectionNeeded stays true, so later moves in the same touch
						// repeat this check.
						var timeBetweenUpDownSwipes = viewModel.downSwipeTime - viewModel.upSwipeTime;

						if (gestureDirection == SwipeDirection.Down &&
							timeBetweenUpDownSwipes.TotalMilliseconds >= 0 &&
							timeBetweenUpDownSwipes.TotalMilliseconds < 400) {
							fenreVio.Logger.Log.Trace("WidgetSwipeInterceptingContainer","Swipe too fast - return false");
							return false;
						}


						gestureDirectionNeeded = false;
						widgetGesture = widgetManager.StartPossibleWidgetGesture(gestureDirection, startPoint, Width, Height, headerHeight);
					}
				}
				// With no gesture this yields false and the touch continues to the child views.
				isGestureBeingIntercepted = widgetGesture?.GestureChanged(new PointF(x, y)) ?? false;            //tell the active gesture of movement
																												 //If a widget is not interested in the gesture, then return false to allow normal fragment gesture operation
			}
			return isGestureBeingIntercepted;
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
			if (e.Action == MotionEventActions.Move) {
				widgetGesture?.GestureChanged(new PointF(e.GetX(), e.GetY()));
			} else if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel) {
				widgetGesture?.GestureEnded(new PointF(e.GetX(), e.GetY()));
				widgetGesture = null;
			}
			// Returns true, so this container keeps every event it receives from here on.
			return true;
		}
	}
}
