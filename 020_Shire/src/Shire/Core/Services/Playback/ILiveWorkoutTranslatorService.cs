/*
 * Sends caption control strings to the console for a given workout runner, exposes the last values
 * sent, and streams caption workout-time updates to subscribers.
 */
using Shire.Core.FitPro.Equipment.DataObjects;
using System;

namespace Shire.Core.Services.Playback
{
    public interface ILiveWorkoutTranslatorService
    {
        BasicEquipmentValues LastValuesSentToConsole { get; }
        IObservable<LiveWorkoutTranslatorService.LiveWorkoutTimeUpdate> WhenCaptionWorkoutTimeUpdated { get; }
        void ApplyControlStringToConsole(string controlStr, IWorkoutRunner runner);
        void ClearLastCaptionsSent();
        void Reset();
    }
}
