/*
 * Adds workout scale levels per control type on top of IControlAdapter. Callers can shift the
 * scale by a number of levels, set it for all types or one type, lock it, save and restore it, and
 * read the current level and the level-to-value table for a type. Changes are published through
 * observables: which control type changed, the user's max speed, and debug descriptions of levels
 * per metric. Flags switch scaling debug output and the max speed governor on or off.
 */
using static Shire.Core.FitPro.Console.MetricChange;
using System;
using System.Collections.Generic;
using static fenreVio.Api.DataObjects.Workout.Control;
using fenreVio.Api.DataObjects;

namespace Shire.Core.Services.Playback
{
    public interface IScalingControlAdapter : IControlAdapter, IDisposable
    {
        int MaxScaleLevelAllowed { get; }
        void ChangeWorkoutScaleBy(int changeLevelsBy, bool suppressNotifications = false);
        Dictionary<int, double> ScaleValuesForControlType(ControlType controlType);
        int ScaleForControlType(ControlType controlType);
        void LockWorkoutScale(ControlType controlType);
        void SaveWorkoutScales();
        void RestoreWorkoutScales();
        void SetWorkoutScale(int scale);
        void SetWorkoutScale(ControlType controlType, int scale, bool pending);
        IObservable<ControlType> ScaleChangedForControlType { get; }
        IObservable<double> UserMaxMpsChanged { get; }
        IObservable<(MetricType type, string description)> DebugScaleLevels { get; }
        bool EnableScalingDebug { get; set; }
        bool SuppressScaleNotification(int changedLevelsBy);

        bool EnableMaxSpeedGovernor { get; set; }
    }
}
