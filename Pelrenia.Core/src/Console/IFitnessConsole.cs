using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelrenia.Core.Console
{
    /// <summary>
    /// A fitness machine's console: its identity, its latest values, and reads and writes by
    /// fitness value.
    /// </summary>
    public interface IFitnessConsole : IDisposable
    {
        IConsoleInfo ConsoleInfo { get; }
        IConsoleBasicInfo LatestBasicInfo { get; }
        bool IsInitialized { get; }
        IObservable<IConsoleInfo> WhenConsoleInitialized { get; }
        IObservable<AnyFitnessValueChange> WhenValueChanged { get; }

        IList<FitnessValue> ReadableTypes { get; }
        IList<FitnessValue> WritableTypes { get; }

        Task<object> GetValueAsync(FitnessValue type);
        object GetMostRecentValue(FitnessValue type);
        Task<bool> SetValueAsync(FitnessValue type, object value);
        void SetValue(FitnessValue type, object value);

    }

    public interface ICalibrateIncline
    {
        void StartCalibrateIncline();
    }

    /// <summary>
    /// Marks consoles that can be told they are club units.
    /// </summary>
    public interface IForceClubUnit
    {
    }

    /// <summary>
    /// Takes values read from a console, one at a time or as a batch whose changes are published
    /// together when the batch ends.
    /// </summary>
    public interface IFitnessValueUpdater
    {
        bool SetValue(FitnessValue type, object value);
        void BeginBatchUpdate();
        void EndBatchUpdate();
    }
}
