using System;

namespace Wolf.Core.Services.WorkoutContainer.HeaderCharts
{
    /// <summary>
    /// A chart shown in the in-workout header; the configuration that holds it disposes it with the workout.
    /// </summary>
    public interface IHeaderChart : IDisposable
    {
    }
}
