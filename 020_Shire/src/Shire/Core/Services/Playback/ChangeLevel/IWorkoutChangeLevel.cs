using static Shire.Core.FitPro.Console.MetricChange;
using Shire.Core.Source.Api.FenreVio.Gateway.DataObjects;
using static fenreVio.Api.DataObjects.Workout.Control;
using System;

namespace Shire.Core.Services.Playback.ChangeLevel
{
    /// <summary>
    /// Handles level changes during a workout; the three setters must be assigned before Start is
    /// called.
    /// </summary>
    public interface IWorkoutChangeLevel: IDisposable
    {
        bool EnableUserOverride { get; }

        IScalingControlAdapter ControlAdapter { set; }
        IWorkoutRunner RunningOverrides { set; }

        IInWorkoutMetricsManager InWorkoutMetricsManager { set; }
        /// <summary>
        /// Called while the user adjusts a control, with the new value for that metric.
        /// </summary>
        void UserChangingControl(MetricType metricType, double newValue);

        void Start();

        /// <summary>
        /// Called when the in-workout controls (the sliders) are shown or hidden.
        /// </summary>
        void UserToggledSoftwareControls(bool visible);

        /// <summary>
        /// Moves the workout's scale one level up or down (the debug panel's buttons).
        /// </summary>
        void ScaleUp();
        void ScaleDown();
    }

    /// <summary>
    /// Result of a level change request.
    /// </summary>
    public enum WorkoutLevelChange
    {
        Error,
        NoChange,
        ScaleChange,
        ScaleTo,
        /// <summary>
        /// The change was dropped because active pulse is disabled.
        /// </summary>
        ActivePulseDisabled
    }
}
