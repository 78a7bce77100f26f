using System;

namespace Pelrenia.Core
{
    /// <summary>
    /// The app's hook for console-layer events it sends on (analytics).
    /// </summary>
    public interface IPelreniaEventHandler
    {
        void LogFatalEvent(Exception exception);
    }
}
