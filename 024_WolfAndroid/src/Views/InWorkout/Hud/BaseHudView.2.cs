/*
 * Abstract base for in-workout HUD fragments. It keeps visibility and enabled state in fields, so
 * callers can set them before the fragment's view exists. Each setter pushes its value to the view
 * only if the view exists, and OnViewCreated copies the stored values onto the new view.
 * Subclasses supply the page type and handle touches in the header.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using fenreVio.Logger;
using Wolf.Core.Services;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;
using Wolf.Core.ViewModels.InWorkout.HUD;

namespace Wolf.Android.Views.InWorkout.HUD
{
    public abstract class BaseHudView<TViewModel> : BaseFragment<TViewModel>, IHudView
        where TViewModel : BaseHudViewModel
    {
        private bool _isVisible = false;
        public bool HudVisible
        {
            get { return _isVisible; }
            set
            {
                _isVisible = value;
                if (View != null)
                {
                    // Hiding uses Invisible rather than Gone, so a hidden HUD still keeps its
                    // space in the layout.
                    View.Visibility = _isVisible ? ViewStates.Visible : ViewStates.Invisible;
                }
            }
        }

        private bool _isEnabled = false;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                if (View != null)
                {
                    View.Enabled = value;
                }
            }
        }

        public abstract InWorkoutHeaderHudType PageType { get; }

        /// <summary>
        /// Applies values that were set while View was still null. For example, HudVisible set to
        /// true before inflation shows the view here.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            View.Visibility = HudVisible ? ViewStates.Visible : ViewStates.Invisible;
            View.Enabled = IsEnabled;
        }

        public abstract bool HandleTouchedInHeader(MotionEvent start, MotionEvent end);
    }
}
