using System;
using System.Threading.Tasks;
using Pelrenia.Core.Console;

namespace Wolf.Core.Util {

    /// <summary>
    /// Fluent builder. Each With method returns the awaiter, and Run waits for the console to leave
    /// the given state.
    /// </summary>
    public interface IConsoleStateAwaiter {
        IConsoleStateAwaiter FromCurrentState(ConsoleState consoleState);
        IConsoleStateAwaiter AfterConsoleCommand(Action action);
        IConsoleStateAwaiter WithTimeout(TimeSpan timeSpan);
        /// <summary>
        /// Run waits only when the condition is true; when it is false, Run finishes without waiting.
        /// </summary>
        IConsoleStateAwaiter WithSkipCondition(bool condition);
        Task Run();
    }
}
