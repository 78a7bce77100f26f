using System;

namespace Shire.Core.Services.Playback
{
    /// <summary>
    /// WorkoutStartedAfterWarmUp must be called when the workout starts after a warmup so the
    /// correct audio is targeted.
    /// </summary>
    public interface ILiveWorkoutRunner : IWorkoutRunner, IDisposable
    {/*
        <summary>
        Apply WorkoutStartedAfterWarmup value upon start of workout to
        inform that a warmup has passed to target the correct audio.
        </summary>*/
        void WorkoutStartedAfterWarmUp();

    }
}
