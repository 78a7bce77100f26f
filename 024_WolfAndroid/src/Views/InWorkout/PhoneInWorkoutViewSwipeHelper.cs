/*
 * Turns horizontal swipes over the in-workout screen into a sliding settings drawer. Touches reach
 * a SwipeDetector through OnViewPagerTouched, and its swiping and swipe-ended streams drive
 * OnSwiping and OnSwipeEnded. Those two fix each gesture to one axis and pass only horizontal ones
 * on. While the finger moves, the content and controls containers are translated and the settings
 * container and map type selector cross-fade. On release the content is animated open or closed,
 * and that animation's end action sets IsDrawerOpen and clears IsSwiping.
 */
using Android.Views;
using Android.Widget;
using Wolf.Android.Controls;
using Wolf.Core.Converters;
using Java.Lang;
using MathNet.Numerics;
using MvvmCross.Platform.Converters;
using System;
using System.Reactive.Subjects;

namespace Wolf.Android.Views.InWorkout
{
    public class PhoneInWorkoutViewSwipeHelper : Java.Lang.Object
    {
        #region Fields

        private bool _isDrawerOpen;

        private PhoneInWorkoutView inWorkoutView;
        private SwipeDetector swipeDetector;
        /// <summary>
        /// Axis of the current gesture: null between gestures, set from the first swiping event and
        /// cleared when the swipe ends.
        /// </summary>
        private bool? swipingVertically;
        private FrameLayout slidingContainer;

        private IDisposable swipingSub;
        private IDisposable swipedSub;

        private bool isDisposed;

        #endregion

        #region Properties

        /// <summary>
        /// Both horizontal handlers check this; when it is false swipes move nothing and IsSwiping
        /// is not set.
        /// </summary>
        public bool SwipingEnabled { get; set; }

        /// <summary>
        /// Set true on the first horizontal move and set false only by the end action of a shift
        /// made with isAnimated and runEndAction.
        /// </summary>
        public bool IsSwiping { get; private set; }

        public bool IsDrawerOpen
        {
            get => _isDrawerOpen;
            private set
            {
                // DrawerOpenChanged is published only on a real change, so repeated end actions
                // with the same result emit nothing.
                if (value == _isDrawerOpen) return;

                _isDrawerOpen = value;
                DrawerOpenChanged.OnNext(value);
            }
        }

        /// <summary>
        /// Drawer width in pixels from the control_center_width dimension; once the view is nulled
        /// it falls back to 1, which keeps the alpha divisions below from dividing by zero.
        /// </summary>
        private int settingsContainerWidth => inWorkoutView?.Resources.GetDimensionPixelSize(Resource.Dimension.control_center_width) ?? 1;

        public Subject<bool> DrawerOpenChanged { get; } = new Subject<bool>();

        #endregion

        #region Constructor

        public PhoneInWorkoutViewSwipeHelper(PhoneInWorkoutView inWorkoutView)
        {
            this.inWorkoutView = inWorkoutView;

            this.slidingContainer = inWorkoutView.FindViewById<FrameLayout>(Resource.Id.sliding_container);

            SetupSwiping();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Without this forwarding the detector receives no touches and produces no swipe events.
        /// </summary>
        public void OnViewPagerTouched(object sender, MotionEvent ev)
        {
            swipeDetector.HandleTouchEvent(ev);
        }

        /// <summary>
        /// Both containers return to zero translation, and the content shift carries the end
        /// action, which then recomputes IsDrawerOpen and clears IsSwiping.
        /// </summary>
        public void CloseDrawer()
        {
            ShiftView(inWorkoutView.ContentContainer, 0, false, true, true);
            ShiftView(inWorkoutView.ControlsContainer, 0, true, true);

            inWorkoutView.SettingsContainer.Animate().Alpha(1);
            inWorkoutView.MapTypeSelector.Animate().Alpha(0);
        }

        #endregion

        #region Helpers

        private void SetupSwiping()
        {
            swipeDetector = new SwipeDetector(inWorkoutView);
            swipingSub = swipeDetector.WhenSwiping.Subscribe(OnSwiping);
            swipedSub = swipeDetector.WhenSwipeEnded.Subscribe(OnSwipeEnded);
        }

        private void OnSwiping(SwipeEvent e)
        {
            // Only the first event of a gesture fixes the axis; later events keep it even if their
            // own direction differs.
            swipingVertically = swipingVertically.HasValue
                ? swipingVertically
                : e.IsVertical;
            // Both checks must pass, so during a horizontal gesture any single event that reads as
            // vertical is skipped.
            if (!e.IsVertical && !swipingVertically.Value)
            {
                OnSwipingHorizontal(e);
            }
        }

        private void OnSwipeEnded(SwipeEvent e)
        {
            // No swiping event arrived for this gesture, so there is no axis to act on.
            if (!swipingVertically.HasValue) return;

            if (!swipingVertically.Value)
            {
                OnSwipeEndedHorizontal(e);
            }

            // Reset so the next gesture picks its axis afresh.
            swipingVertically = null;
        }

        private void OnSwipingHorizontal(SwipeEvent e)
        {
            if (!SwipingEnabled) return;

            IsSwiping = true;

            // The distance is rounded and taken as a magnitude; the direction comes separately
            // from the sign of the same difference.
            var distX = System.Math.Abs((float)System.Math.Round(e.End.RawX - e.Start.RawX));
            var logExponent = 0.15;
            // Content moves at most 0.15 of its width: with a 1000 px container maxMove is 150, so
            // a 400 px drag shifts the content 150 px while the controls follow the full drag.
            var maxMove = (float)(logExponent * inWorkoutView.ContentContainer.Width);
            var translationX = System.Math.Min(maxMove, distX);
            var isSwipingLeft = e.End.RawX - e.Start.RawX < 0;
            // This compares drag length with drawer width, not the touch position: with a 300 px
            // drawer a 250 px drag is inside and a 400 px drag is past it.
            var isSwipeInSettingsContainer = distX <= settingsContainerWidth;
            
            // Drawer is closed and user is swiping to open it
            if ((isSwipingLeft && isSwipeInSettingsContainer) && !IsDrawerOpen)
            {
                ShiftView(inWorkoutView.ContentContainer, translationX, true);
                ShiftView(inWorkoutView.ControlsContainer, distX, false);

                // The cross-fade ratio runs from 0 to 1 within the drawer; a 150 px drag on a 300
                // px drawer gives alpha 0.5.
                var alpha = distX / settingsContainerWidth;
                inWorkoutView.MapTypeSelector.Alpha = alpha;
                inWorkoutView.SettingsContainer.Alpha = 1 - alpha;
            }
            else if (isSwipingLeft && !IsDrawerOpen) // Drawer is closed and the user is swiping past its width
            {
                ShiftView(inWorkoutView.ContentContainer, translationX, true);
                ShiftView(inWorkoutView.ControlsContainer, settingsContainerWidth, false);

                inWorkoutView.MapTypeSelector.Alpha = 1;
                inWorkoutView.SettingsContainer.Alpha = 0;
            }
            // Drawer is open and the user is swiping further to the left
            else if (isSwipingLeft)
            {
                // An open drawer already offsets the content by its width, so the capped drag is
                // added on top.
                ShiftView(inWorkoutView.ContentContainer, settingsContainerWidth + translationX, true);
                ShiftView(inWorkoutView.ControlsContainer, settingsContainerWidth, false);

                inWorkoutView.MapTypeSelector.Alpha = 1;
                inWorkoutView.SettingsContainer.Alpha = 0;
            }
            // Drawer is open and the user is swiping to close it
            else if (!isSwipingLeft && isSwipeInSettingsContainer && IsDrawerOpen)
            {
                // A rightward drag on an open drawer subtracts from the open offset, and the
                // controls track the full distance so they reach 0 at the drawer edge.
                ShiftView(inWorkoutView.ContentContainer, settingsContainerWidth - translationX, true);
                ShiftView(inWorkoutView.ControlsContainer, settingsContainerWidth - distX, false);

                var alpha = distX / settingsContainerWidth;
                inWorkoutView.SettingsContainer.Alpha = alpha;
                inWorkoutView.MapTypeSelector.Alpha = 1 - alpha;
            }
            else if (!isSwipingLeft && IsDrawerOpen) // Drawer is open and the user is swiping past its width to close it
            {
                // With viewShiftedLeft false the content moves right, by translationX minus the
                // drawer width.
                ShiftView(inWorkoutView.ContentContainer, translationX - settingsContainerWidth, false);
                ShiftView(inWorkoutView.ControlsContainer, 0, true);

                inWorkoutView.MapTypeSelector.Alpha = 0;
                inWorkoutView.SettingsContainer.Alpha = 1;
            }
            else // Drawer is closed and the user is swiping to close it
            {
                ShiftView(inWorkoutView.ContentContainer, translationX, false);
                ShiftView(inWorkoutView.ControlsContainer, 0, true);

                inWorkoutView.MapTypeSelector.Alpha = 0;
                inWorkoutView.SettingsContainer.Alpha = 1;
            }
        }

        private void OnSwipeEndedHorizontal(SwipeEvent e)
        {
            if (!SwipingEnabled) return;

            // Same distance and direction rules as the swiping handler, computed from the final
            // event.
            var distX = System.Math.Abs((float)System.Math.Round(e.End.RawX - e.Start.RawX));
            var isSwipingLeft = e.End.RawX - e.Start.RawX < 0;
            var isSwipeInSettingsContainer = distX <= settingsContainerWidth;

            // Drawer is closed and user is swiping to open it
            if ((isSwipingLeft && isSwipeInSettingsContainer) && !IsDrawerOpen)
            {
                // On a closed drawer, a leftward release that stays within the drawer width snaps
                // everything back closed.
                CloseDrawer();
            }
            else if (isSwipingLeft)
            {
                // Any other leftward release animates only the content to the full drawer offset,
                // and its end action then sets IsDrawerOpen to true. The controls keep the
                // translation they got during the drag.
                ShiftView(inWorkoutView.ContentContainer, settingsContainerWidth, true, true, true);
            }
            else
            {
                // Every rightward release closes the drawer.
                CloseDrawer();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !isDisposed)
            {
                // With the view dropped, settingsContainerWidth falls back to 1, and the
                // isDisposed flag stops ShiftView and pending end actions from touching views
                // afterwards.
                inWorkoutView = null;
                
                // The subscriptions are released before the detector that feeds them.
                swipedSub?.Dispose();
                swipedSub = null;
                
                swipingSub?.Dispose();
                swipingSub = null;

                swipeDetector?.Dispose();
                swipeDetector = null;

                isDisposed = true;
            }

            base.Dispose(disposing);
        }

        private void ShiftView(View view, float finalTranslation, bool viewShiftedLeft, bool isAnimated = false, bool runEndAction = false)
        {
            // Every shift is dropped once disposed; an end action can still fire after disposal,
            // so it checks again.
            if (isDisposed) return;

            // Callers pass positive distances, and the direction flag turns them into a negative
            // TranslationX for shifts to the left.
            var trans = viewShiftedLeft ? -finalTranslation : finalTranslation;

            if (isAnimated && runEndAction)
            {
                view.Animate().TranslationX(trans).WithEndAction(new Runnable(() =>
                {
                    if (isDisposed) return;

                    // The drawer counts as open when the content sits, within tolerance, at the
                    // drawer width in either direction. This always reads the content container,
                    // whichever view carried the end action.
                    IsDrawerOpen = Precision.AlmostEqual(
                        System.Math.Abs(inWorkoutView.ContentContainer.TranslationX),
                        (float)settingsContainerWidth);

                    // Only this end action resets IsSwiping, so drags without an animated release
                    // leave it true until CloseDrawer or a release animation finishes.
                    IsSwiping = false;
                }));
            }
            else if (isAnimated)
            {
                view.Animate().TranslationX(trans);
            }
            else
            {
                view.TranslationX = trans;
            }
        }

        #endregion
    }
}
