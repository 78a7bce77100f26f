/*
 * Turns a held touch into repeated clicks on the touched view: one click on press, then more from
 * a timer until release or cancel. The timer fires off the UI thread, so repeats are posted back
 * to the view. Release or cancel stops the timer and emits on WhenTouchEnded.
 */
using System;
using System.Reactive.Subjects;
using Android.Views;
using Java.Lang;

namespace Wolf.Android
{
	public class RepeatTouchListener
		: Java.Lang.Object,
			global::Android.Views.View.IOnTouchListener
	{
		private View view;
		private readonly int initialDelayMs;
		private readonly int normalDelayMs;
		private readonly int accelDelayMs;
		private readonly int clicksBeforeAccelDelay;
		private int clicks;
		private System.Timers.Timer timer;

		public IObservable<RepeatTouchListener> WhenTouchEnded => whenTouchEnded;
		private Subject<RepeatTouchListener> whenTouchEnded = new Subject<RepeatTouchListener>();

		public RepeatTouchListener(
			int initialDelayMs = 700,
			int normalDelayMs = 250,
			int accelDelayMs = 100,
			int clicksBeforeAccelDelay = 5)
		{
			this.initialDelayMs = initialDelayMs;
			this.normalDelayMs = normalDelayMs;
			this.accelDelayMs = accelDelayMs;
			this.clicksBeforeAccelDelay = clicksBeforeAccelDelay;

			timer = new System.Timers.Timer();
			timer.Elapsed += HandleTimerElapsed;
		}

		private void HandleTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			InvokeClickListener();
		}

		private void InvokeInitialClickListener()
		{
			clicks = 1;
			view.CallOnClick();
		}

		private void InvokeClickListener()
		{
			// A view disabled mid-hold ends the repeat, and the timer stays stopped until the next
			// press.
			if (!view.Enabled)
			{
				timer.Stop();
				return;
			}

			// With the defaults, clicks fire at 0 and 700 ms, then every 250 ms; when the count
			// reaches 5 (at 1700 ms) the interval drops to 100 ms.
			if (clicks == 1)
				timer.Interval = normalDelayMs;
			else if (clicks == clicksBeforeAccelDelay)
				timer.Interval = accelDelayMs;

			clicks++;

			// Run on UI thread
			view.Post(() => view.CallOnClick());
		}

		public bool OnTouch(View v, MotionEvent e)
		{
			view = v;

			switch (e.Action)
			{
				case MotionEventActions.Down:
					view.Pressed = true;
					timer.Interval = initialDelayMs;
					timer.Start();
					InvokeInitialClickListener();
					// Returning true keeps the view's own touch handling, and so its normal click,
					// from running.
					return true;
				case MotionEventActions.Up:
				case MotionEventActions.Cancel:
					view.Pressed = false;
					timer.Stop();
					whenTouchEnded.OnNext(this);
					return true;
			}

			return false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				whenTouchEnded?.Dispose();
				whenTouchEnded = null;

				if (timer != null)
					timer.Elapsed -= HandleTimerElapsed;
				timer?.Dispose();
				timer = null;
			}

			base.Dispose(disposing);
		}
	}
}
