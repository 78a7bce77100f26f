/*
 * Builds a fluent awaiter that runs a command and then waits for the active console to report a
 * state change into a chosen state. Builder returns a fresh instance, whose setter methods each
 * store one setting and return the same instance so they can be chained before Run. Run resolves
 * the console service, subscribes for the first change whose Current state equals the value given
 * to FromCurrentState, limited by the timeout, then invokes the command. It awaits that change
 * only when the skip condition is true, and it logs a timeout instead of throwing.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using Pelrenia.Core;
using Pelrenia.Core.Console;
using fenreVio.Logger;
using MvvmCross.Platform;
using Shire.Core.Services;
using System.Threading.Tasks;
using Shire.Core.FitPro.Console;

namespace Wolf.Core.Util
{
    public class ConsoleStateAwaiterFactory
    {
        public static IConsoleStateAwaiter Builder()
        {
            return new ConsoleStateAwaiter();
        }

        private class ConsoleStateAwaiter : IConsoleStateAwaiter
        {
            private const int DefaultTimeoutSeconds = 15;

            /// <summary>
            /// Stays at the 15-second default unless WithTimeout replaces it.
            /// </summary>
            private TimeSpan timeout = TimeSpan.FromSeconds(DefaultTimeoutSeconds);

            private ConsoleState startingConsoleState;

            private Action startCommand;

            /// <summary>
            /// Defaults to false, so Run returns right after the command unless
            /// WithSkipCondition(true) was called.
            /// </summary>
            private bool skipCondition;

            public IConsoleStateAwaiter FromCurrentState(ConsoleState consoleState)
            {
                startingConsoleState = consoleState;

                return this;
            }

            public IConsoleStateAwaiter AfterConsoleCommand(Action action)
            {
                startCommand = action;

                return this;
            }

            public IConsoleStateAwaiter WithTimeout(TimeSpan timeSpan)
            {
                timeout = timeSpan;

                return this;
            }

            public IConsoleStateAwaiter WithSkipCondition(bool condition)
            {
                skipCondition = condition;

                return this;
            }

            public async Task Run()
            {
                ICurrentConsoleService currentConsoleService = Mvx.Resolve<ICurrentConsoleService>();

                Task<StateChange> subscription = currentConsoleService.ActiveConsole.WhenStateChanged
                    .Where(x => x.Current == startingConsoleState)
                    .Take(1)
                    .Timeout(timeout)
                    .ToTask();

                // The command runs after the subscription is made, so a state change raised
                // synchronously inside it is seen.
                startCommand?.Invoke();

                // With the flag false, the subscription task is left running and Run completes
                // without waiting for the state change.
                if (skipCondition)
                {
                    try
                    {
                        // Only a TimeoutException is caught; any other error from the state stream
                        // propagates to the caller.
                        await subscription.ConfigureAwait(false);
                    }
                    catch (TimeoutException e)
                    {
                        Log.Error("Ble",
                            $"Awaiting console state change from state \"{startingConsoleState}\" timed out",
                            e);
                    }
                }
            }
        }
    }
}
