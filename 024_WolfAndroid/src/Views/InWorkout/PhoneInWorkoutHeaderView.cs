/*
 * A phone header fragment that hosts a stats page as a child fragment, controls the header's
 * visibility, and turns a tap on the header into a click for the stats page. OnViewCreated treats
 * the root view as the header container and hooks its touch events. It then finds or creates the
 * stats fragment, gives it a view model if it lacks one, and applies the stored visibility to
 * both. IsHeaderVisible can be set before the view exists; the value is kept and applied once the
 * view is created. The touch handler keeps a copy of the Down event and, on Up, lets the stats
 * page judge whether the gesture was a click.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using fenreVio.Extensions.Android;
using MvvmCross.Platform;
using Shire.Core.ShireMvx;
using Wolf.Android.Views.InWorkout.Header.Pages;
using Wolf.Core.ViewModels.InWorkout;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;

namespace Wolf.Android.Views.InWorkout
{
    [Platform(PlatformAttribute.FormFactorType.Phone, typeof(InWorkoutHeaderViewModel))]
    public class PhoneInWorkoutHeaderView : BaseFragment<InWorkoutHeaderViewModel>
    {
        /// <summary>
        /// Defaults to visible and may be set before OnViewCreated, which then applies it to the
        /// view and the stats page.
        /// </summary>
        private bool _isVisible = true;
        /// <summary>
        /// A copy taken with MotionEvent.Obtain and owned here, so it is recycled on the next Down,
        /// on Cancel and on Up.
        /// </summary>
        private MotionEvent touchStartEvent;
        
        /// <summary>
        /// Reads HeaderContainer, so it is only usable between OnViewCreated and CleanUp.
        /// </summary>
        public int BottomOfHeaderOnScreen => HeaderContainer.GetAbsoluteBottom();

        public RelativeLayout HeaderContainer { get; set; }
        public StatsHeaderPageView StatsView { get; set; }

        public bool IsHeaderVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;

                if (View != null)
                {
                    // Invisible rather than Gone, so the hidden header still keeps its layout
                    // space.
                    View.Visibility = _isVisible ? ViewStates.Visible : ViewStates.Invisible;
                }

                if (StatsView != null)
                {
                    StatsView.IsHeaderVisible = _isVisible;
                }
            }
        }

        protected override int LayoutId => Resource.Layout.phone_in_workout_header_view;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // The layout's root must be a RelativeLayout, because the touch hook on the next line
            // needs a non-null container.
            HeaderContainer = View as RelativeLayout;
            HeaderContainer.Touch -= HandleTouchEvent;
            HeaderContainer.Touch += HandleTouchEvent;

            // Finds a stats fragment already in header_container, such as one restored by the
            // fragment manager.
            StatsView = ChildFragmentManager.FindFragmentById(Resource.Id.header_container) as StatsHeaderPageView;
            var isNewStatsView = StatsView == null;
            if (isNewStatsView)
            {
                StatsView = new StatsHeaderPageView();
            }
            // A found fragment can still lack a view model, so a missing one is built through the
            // IoC container whether the fragment is new or found.
            if (StatsView.ViewModel == null)
            {
                StatsView.ViewModel = (StatsHeaderPageViewModel)Mvx.IocConstruct(typeof(StatsHeaderPageViewModel));
            }

            // The fragment manager keeps an existing stats fragment across recreation, so the stats
            // fragment is added only when none is attached yet to avoid a duplicate.
            if (isNewStatsView)
            {
                // Commit schedules the add instead of running it now, so the lines below only set
                // properties on the fragment object.
                ChildFragmentManager.BeginTransaction()
                        .SetReorderingAllowed(true)
                        .Add(Resource.Id.header_container, StatsView)
                        .Commit();
            }

            // Applies the stored flag, which covers a value set before the view existed.
            View.Visibility = IsHeaderVisible ? ViewStates.Visible : ViewStates.Invisible;

            StatsView.IsHeaderVisible = IsHeaderVisible;
        }

        void HandleTouchEvent(object sender, View.TouchEventArgs e)
        {
            switch (e.Event.ActionMasked)
            {
                case MotionEventActions.Down:
                    // The previous copy is recycled before it is replaced, so a Down with no
                    // matching Up or Cancel does not leave an event unreturned to the pool.
                    touchStartEvent?.Recycle();
                    touchStartEvent = MotionEvent.Obtain(e.Event);
                    return;
                case MotionEventActions.Cancel:
                    touchStartEvent?.Recycle();
                    touchStartEvent = null;
                    return;
                case MotionEventActions.Up:
                    //determine that touches represent a single click at same location on screen
                    e.Handled = View.TouchesRepresentClick(touchStartEvent, e.Event) && StatsView.EvaluateClick(touchStartEvent, e.Event);
                    touchStartEvent?.Recycle();
                    touchStartEvent = null;
                    break;
                // A Move keeps the stored Down event, so a drag that ends back near its start is
                // still compared against where it began.
                case MotionEventActions.Move:
                default:
                    return;
            }
        }

        protected override void CleanUp()
        {
            if (HeaderContainer != null)
            {
                HeaderContainer.Touch -= HandleTouchEvent;
                HeaderContainer = null;
            }

            if (StatsView != null)
            {
                // Disposes the child's view model and clears it, so the next OnViewCreated builds
                // a new one at its null check.
                StatsView.ViewModel?.Dispose();
                StatsView.ViewModel = null;
            }
        }
    }
}
