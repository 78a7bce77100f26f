using System;
using MathNet.Numerics;

using Android.Views;

namespace Wolf.Android.Controls
{
    /// <summary>
    /// This holds the incremental location of a swipe and also the DistanceX and DistanceY that may be used for detection gestures (up, down, left, right)
    /// and also for determining acceleration using the original distance and time
    /// </summary>
    public class SwipeEvent
    {
        public enum SwipeEventDirection
        {
            Up,
            Down,
            Left,
            Right
        }

        public MotionEvent Start { get; set; }
        public MotionEvent End { get; set; }
        public float DistanceX { get; set; }
        public float DistanceY { get; set; }

        public SwipeEventDirection Direction => ComputeDirection();
        public bool IsVertical => Direction == SwipeEventDirection.Up || Direction == SwipeEventDirection.Down;

        private SwipeEventDirection ComputeDirection()
        {
            // A horizontal distance near zero gets slope 1000 so a pure vertical swipe counts as
            // vertical and never divides by zero.
            var slopeAbs = Math.Abs(DistanceX.AlmostEqual(0.0f) ? 1000.0f : DistanceY / DistanceX);
            var slopeReference = 1.0f;

            // Slope 1 is the 45 degree line; e.g. dx 10, dy 10 gives slope 1 and counts as
            // vertical.
            if (slopeAbs >= slopeReference)
            {
                // Positive Y is downward on screen, so these labels name the opposite of the
                // finger's travel; left and right below follow the same rule.
                return DistanceY > 0 ? SwipeEventDirection.Up : SwipeEventDirection.Down;
            }

            return DistanceX > 0
                ? SwipeEventDirection.Left
                : SwipeEventDirection.Right;
        }
    }
}
