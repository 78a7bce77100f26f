/*
 * In-workout page contract with a settable PhoneInWorkoutHeaderView, load and remove calls, a
 * visibility flag, an asynchronous fullscreen toggle and a read-only list of views.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Wolf.Android.Views.InWorkout.Pages
{
    public interface IInWorkoutPage
    {
        PhoneInWorkoutHeaderView PhoneHeader { get; set; }
        bool PageVisible { get; }
        void LoadPhoneHeader();
        void RemovePhoneHeader();
        Task ToggleFullscreenMode(bool goFullScreen);
        IReadOnlyList<global::Android.Views.View> ElementsHiddenFromPauseOverlay { get; }
    }
}
