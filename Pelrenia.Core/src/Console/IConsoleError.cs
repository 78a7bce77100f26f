using System;

namespace Pelrenia.Core.Console
{
    /// <summary>
    /// An error a console reports.
    /// </summary>
    public interface IConsoleError
    {
    }

    /// <summary>
    /// An error that clears itself: Timeout counts down the time left.
    /// </summary>
    public interface ITimedError
    {
        IObservable<TimeSpan> Timeout { get; }
    }
}
