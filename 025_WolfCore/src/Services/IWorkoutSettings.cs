/*
 * Declares per-workout settings: program id, warm-up seconds, sliders, video qualities, preferred
 * left and right widgets, heart-rate widget hiding, and the active workout container. Minimum
 * duration and distance are read-only. The container is settable, and
 * ClearAndDisposeWorkoutContainer both clears and disposes it. The settings object is itself
 * disposable.
 */
using System;
using fenreVio.Api;
using fenreVio.Video;
using Wolf.Core.Services.WorkoutContainer;
using Wolf.Core.ViewModels.InWorkout.Widgets;


namespace Wolf.Core.Services
{
    public interface IWorkoutSettings : IDisposable
    {
        string ProgramIdOfWorkout { get; set; }
        int WarmUpSeconds { get; set; }
        bool ShowSliders { get; set; }
        VideoQuality VideoQuality { get; set; }
        VideoQuality OptimizedVideoQuality { get; set; }
        IWorkoutContainer WorkoutContainer { get; set; }
        bool FabOpen { get; set; }
        bool OverrideRequireStart { get; set; }
        int MinimumWorkoutDuration { get; }
        double MinimumWorkoutDistance { get; }
        WidgetType PreferredRightWorkoutWidget { get; set; }
        WidgetType PreferredLeftWorkoutWidget { get; set; }
        bool HideHrWidgetUntilHrm { get; set; }

        void ClearAndDisposeWorkoutContainer();
    }
}
