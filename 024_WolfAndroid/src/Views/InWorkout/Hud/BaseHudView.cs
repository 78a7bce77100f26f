/*
 * Base fragment for HUD pages that can defer building their layout: when a subclass names a
 * ViewStub, the stub is inflated only once the page is visible, and SetupViewAndBind runs right
 * after inflation. The binding happens from OnViewCreated, or from the HudVisible setter if
 * visibility arrives later. Visibility and enabled state are stored so they can be applied
 * whenever the view exists.
 */
using Android.OS;
using Android.Views;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Wolf.Core.ViewModels.InWorkout.Hud;
using Wolf.Core.ViewModels.InWorkout.HUD;
using fenreVio.Logger;

namespace Wolf.Android.Views.InWorkout.Hud
{
    public abstract class BaseHudView<TViewModel> : BaseFragment<TViewModel>, IHudView
        where TViewModel : BaseHudViewModel
    {
        protected ViewStub viewStub;
        protected bool isInflated;

        public abstract InWorkoutHeaderHudType PageType { get; }
        public abstract bool HandleTouchedInHeader(MotionEvent start, MotionEvent end);

        private bool _isVisible;
        public bool HudVisible
        {
            get => _isVisible;
            set
            {
                _isVisible = value;
                // Inflating and binding here covers pages made visible after their view was
                // created; the stub is gone after the first inflation, so this runs once.
                if (_isVisible && !isInflated)
                {
                    InflateIfNeeded();
                    if (isInflated)
                    {
                        SetupViewAndBind();
                    }
                }
                if (View != null)
                {
                    // Invisible rather than Gone, so a hidden page keeps its layout space.
                    View.Visibility = _isVisible ? ViewStates.Visible : ViewStates.Invisible;
                }
            }
        }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                _isEnabled = value;
                if (View != null)
                {
                    View.Enabled = value;
                }
            }
        }

        protected bool IsActive { get; set; }

        protected abstract void SetupViewAndBind();

        /// <summary>
        /// Null means the layout has no stub and is bound as soon as its view is created.
        /// </summary>
        protected virtual int? viewStubId => null;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            if (viewStubId != null)
            {
                isInflated = false;
                viewStub = view.FindViewById<ViewStub>(viewStubId.Value);
                // Inflates now only if the page was already marked visible; otherwise inflation
                // waits for the HudVisible setter.
                InflateIfNeeded();
            }
            else
            {
                isInflated = true;
            }
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            if (isInflated)
            {
                SetupViewAndBind();
            }
            View.Visibility = HudVisible ? ViewStates.Visible : ViewStates.Invisible;
            View.Enabled = IsEnabled;
        }

        private void InflateIfNeeded()
        {
            if (viewStub != null && !isInflated && HudVisible)
            {
                Log.Trace("Workout", $"Inflating ViewStub for layout {Resources.GetResourceEntryName(viewStub.LayoutResource)}", null);
                viewStub.Inflate();
                // Clearing the stub reference, along with setting isInflated, keeps the stub from
                // being inflated a second time.
                viewStub = null;
                isInflated = true;
            }
        }

        protected virtual void MadeActive()
        {
        }

        protected virtual void MadeInactive()
        {
        }

        /// <summary>
        /// Sets the state before calling the hook, so overrides of MadeActive and MadeInactive see
        /// the new IsActive.
        /// </summary>
        public void SetHudActiveState(bool active)
        {
            if (active)
            {
                IsActive = true;
                MadeActive();
            }
            else
            {
                IsActive = false;
                MadeInactive();
            }
        }
    }
}
