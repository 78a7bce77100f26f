/*
 * Disposable HUD contract with a page type and a header-touch handler taking start and end
 * MotionEvents. It also has settable visibility and enabled flags and an active-state setter.
 */
using System;
using Android.Views;
using Wolf.Core.ViewModels.InWorkout.Header.Pages;

namespace Wolf.Android.Views.InWorkout.Hud
{
    public interface IHudView : IDisposable
    {
        InWorkoutHeaderHudType PageType { get; }
        bool HandleTouchedInHeader(MotionEvent start, MotionEvent end);
        bool HudVisible { get; set; }
        bool IsEnabled { get; set; }
        void SetHudActiveState(bool active);
    }
}
