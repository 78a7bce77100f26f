using System;
using System.Threading.Tasks;
using fenreVio.Logger;

namespace Wolf.Core.Util
{
    /// <summary>
    /// Starts a task without awaiting it: its exception goes to the handler given, else to the log,
    /// never unobserved.
    /// </summary>
    public static class SafeFireAndForgetExtensions
    {
        public static async void SafeFireAndForget(this Task task, bool continueOnCapturedContext = false, Action<Exception> onException = null)
        {
            try
            {
                await task.ConfigureAwait(continueOnCapturedContext);
            }
            catch (Exception e)
            {
                if (onException != null)
                {
                    onException(e);
                }
                else
                {
                    Log.Error("Task", "Unhandled exception in a task nobody awaits.", e);
                }
            }
        }
    }
}
