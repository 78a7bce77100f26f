using System;

namespace Wolf.Core.Services.WorkoutContainer.HudCharts
{
    /// <summary>
    /// A chart shown in the in-workout HUD (HudChart and MainChart); the configuration that holds it
    /// disposes it with the workout.
    /// </summary>
    public interface IHudChart : IDisposable
    {
    }
}
