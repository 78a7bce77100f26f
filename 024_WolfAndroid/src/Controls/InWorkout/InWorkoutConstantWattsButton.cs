using System;
using System.Reactive.Subjects;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Wolf.Android.Controls.InWorkout
{
    /// <summary>
    /// The constant watts screen's step button (up or down): it reports each press as it starts and whether it is
    /// still held, so the screen can step once on the press and repeat while the finger stays down.
    /// </summary>
    [Register("wolf.android.controls.inworkout.InWorkoutConstantWattsButton")]
    public class InWorkoutConstantWattsButton : ImageButton
    {
        public enum InWorkoutConstantWattsButtonType
        {
            IncrementButton,
            DecrementButton,
        }

        private readonly Subject<bool> whenTouched = new Subject<bool>();

        public InWorkoutConstantWattsButton(Context context) : base(context)
        {
        }

        public InWorkoutConstantWattsButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected InWorkoutConstantWattsButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>Emits when a press starts on the (enabled) button.</summary>
        public IObservable<bool> WhenTouched => whenTouched;

        /// <summary>True from a press until the finger lifts or the touch is cancelled.</summary>
        public bool IsHolding { get; private set; }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (!Enabled)
            {
                IsHolding = false;
                return false;
            }

            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    IsHolding = true;
                    Pressed = true;
                    whenTouched.OnNext(true);
                    return true;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    IsHolding = false;
                    Pressed = false;
                    return true;
            }
            return base.OnTouchEvent(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                IsHolding = false;
                whenTouched.OnCompleted();
            }
            base.Dispose(disposing);
        }
    }
}
