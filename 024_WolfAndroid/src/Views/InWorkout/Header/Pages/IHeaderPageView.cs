/*
 * Page contract that exposes an InWorkoutHeaderHudType and evaluates a click from start and end
 * MotionEvents.
 */
using Android.Views;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;

namespace Wolf.Android.Views.InWorkout.Header.Pages
{
    public interface IHeaderPageView
    {
        InWorkoutHeaderHudType PageType { get; }
        bool EvaluateClick(MotionEvent start, MotionEvent end);
    }
}
