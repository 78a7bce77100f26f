using System;

namespace Pelrenia.Core.Console
{
    /// <summary>
    /// An error a console reports, with a text the user can read.
    /// </summary>
    public interface IConsoleError
    {
        string UserFriendlyLocalizedDescription { get; }
    }

    /// <summary>
    /// An error that clears itself: Timeout counts down the time left.
    /// </summary>
    public interface ITimedError
    {
        IObservable<TimeSpan> Timeout { get; }
    }
}
