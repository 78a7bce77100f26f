/*
 * Contract for a disposable source that pushes a FanVolumeUpdate whenever the fan or volume
 * changes.
 */
using System;

namespace Wolf.Core.Services.FanVolume
{
    public interface IFanVolumeHandler : IDisposable
    {
        IObservable<FanVolumeUpdate> WhenFanOrVolumeChange { get; }
    }
}
