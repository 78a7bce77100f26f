/*
 * Abstract base for in-workout header page fragments, tying a view model derived from
 * BaseHeaderPageViewModel to a page type and a click test over a start and end touch event.
 */
using Android.Views;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;

namespace Wolf.Android.Views.InWorkout.Header.Pages
{
    public abstract class BaseHeaderPageView<TViewModel> : BaseFragment<TViewModel>, IHeaderPageView where TViewModel : BaseHeaderPageViewModel
    {
        public abstract InWorkoutHeaderHudType PageType { get; }

        public abstract bool EvaluateClick(MotionEvent start, MotionEvent end);
    }
}
