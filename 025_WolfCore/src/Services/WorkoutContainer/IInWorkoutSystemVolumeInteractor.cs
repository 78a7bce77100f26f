/*
 * Declares setting the console volume as an int, a busy flag, and an observable of completion
 * bools.
 */
using System;

namespace Wolf.Core.Services.WorkoutContainer
{
    public interface IInWorkoutSystemVolumeInteractor : IDisposable
    {
        IObservable<bool> WhenVolumeChangeCompleted { get; }

        void SetConsoleVolume(int volume);
        bool IsProcessingVolumeChanges { get; }
    }
}
